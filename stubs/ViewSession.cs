// Stand-in for Awesome.Iiko.ViewSession, the maker's library for windows on the till, which is
// not served here: it opens and closes nothing.
namespace Awesome.Iiko.ViewSession
{
    /// <summary>
    /// The view session of the plug-in's windows on the till.
    /// </summary>
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
