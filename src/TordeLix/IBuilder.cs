/*
 * Declares a chainable request builder; every method returns IBuilder, so verb, headers, URL
 * parts, parameters and paging chain together.
 */
namespace TordeLix
{
    public interface IBuilder
    {
        IBuilder Method(Verb verb);
        IBuilder AddHeader(string key, string value);
        IBuilder AddUrlPart(string urlPart);
        IBuilder AddParam(string key, object value);
        IBuilder Page(int pgae, int size);
        IBuilder Page(int pgae);
    }
}
