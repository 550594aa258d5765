/*
 * Lists request verbs POST, GET and UPLOAD, with POST as zero default.
 */
#region Directives


#endregion

namespace TordeLix
{
    public enum Verb
    {
        POST,
        GET,
        UPLOAD
    }
}
