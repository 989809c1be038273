// Stands in for MvvmCross (not served by any registry here): the static entry to the IoC container.
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        /// <summary>
        /// The container of the running program; MvxIoCProvider.Initialize() replaces it with a fresh one.
        /// </summary>
        public static IMvxIoCProvider IoCProvider { get; internal set; }
    }
}
