// Stand-in for the host shell's PathHelper (ReflectionStudio.Core): the application's base directory.
using System;

namespace ReflectionStudio.Core
{
    public static class PathHelper
    {
        public static string ApplicationPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }
}
