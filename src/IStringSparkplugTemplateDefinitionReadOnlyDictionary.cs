using System.Collections.Generic;

namespace BriviNex.EasySparkplug
{
    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Read-only dictionary of <see cref="SparkplugTemplateDefinition"/> instances, with string keys.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    public interface IStringSparkplugTemplateDefinitionReadOnlyDictionary : IReadOnlyDictionary<string, SparkplugTemplateDefinition>
    {
    }
}
