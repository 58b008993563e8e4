using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace BriviNex.BaseLib.Formatting
{
    public abstract class CommonFormatter<T>
    {
      public string DefaultFormat { get; set; }
      protected void DefineStandardFormat(string name, string pattern) { }
      protected void DefineCustomSpecifier(string specifier, Func<T, IFormatProvider, string> func) { }
      protected void DefineCustomSpecifier(string specifier, Func<T, string, IFormatProvider, string> func) { }
      protected virtual int SelectSection(int count, T arg) => 0;
      public string Format(string format, T arg, IFormatProvider formatProvider) => null;
    }
}
