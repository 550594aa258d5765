// Base of the SDK tests: a backend stand-in of their own, scene 0 with the SDK pointed at it, and a way to
// call VelroraKit and wait for its answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TordeLix;
using VelroraServerStandIn;
using Xunit;

public abstract class SdkTest : GameTest
{
    protected readonly VelroraBackend backend = VelroraBackend.Start();
    protected readonly List<string> serverLog = new List<string>();

    protected SdkTest()
    {
        backend.Log = line => { lock (serverLog) serverLog.Add(line); };
        Scenes.RegisterAll();
        Scenes.ServerUrl = backend.BaseUrl;
        Do("load 0");
    }

    public override void Dispose()
    {
        backend.Stop();
        base.Dispose();
    }

    protected static VelroraKit Kit { get { return Singleton<VelroraKit>.Instance; } }

    protected class Answer<T>
    {
        public bool Came, Status;
        public T Data;
        public int Code;
        public void Take(bool status, T data, string message, int code) { Came = true; Status = status; Data = data; Code = code; }
    }

    protected Answer<T> Call<T>(Action<VelroraKit.VelroraGenericCallback<T>> call)
    {
        var answer = new Answer<T>();
        call(answer.Take);
        Do("run 0.2");
        Assert.True(answer.Came, "no answer");
        return answer;
    }

    /// <summary>The last value the server printed on a line starting so, e.g. "verification code for a@b.c".</summary>
    protected string Printed(string line)
    {
        lock (serverLog)
            return serverLog.Select(l => Regex.Match(l, "^" + Regex.Escape(line) + ".*: (\\S+)$")).Last(m => m.Success).Groups[1].Value;
    }
}
