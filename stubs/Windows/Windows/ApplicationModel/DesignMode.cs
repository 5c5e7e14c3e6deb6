// Stand-in for Windows.ApplicationModel.DesignMode: the app never runs in a designer here.
namespace Windows.ApplicationModel
{
    public static class DesignMode
    {
        public static bool DesignModeEnabled => false;
    }
}
