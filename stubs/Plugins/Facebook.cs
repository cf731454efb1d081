// Stand-in for the Facebook SDK (Facebook.Unity): Init marks the SDK initialized and calls back at
// once; ActivateApp (the app-launch event) is printed.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[analytics] facebook activate app");
        }
    }
}
