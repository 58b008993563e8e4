using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Portable
{
    public class ApplicationInformation
    {
      public ApplicationInformation(string moduleName, Assembly assembly, System.Diagnostics.FileVersionInfo versionInfo) { }
      public static string FindModuleName() => null;
      public static System.Diagnostics.FileVersionInfo FindVersionInfo() => null;
      public string FormatParameterizedString(string template, bool throwOnError) => null;
    }
}
