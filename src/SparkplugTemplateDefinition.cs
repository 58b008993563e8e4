using System;
using JetBrains.Annotations;

namespace BriviNex.EasySparkplug
{
    /// <summary>
    /// Represents a definition of a Sparkplug metric template.
    /// </summary>
    [global::BriviNex.BaseLib.Annotations.ExceptionContractAnnotation(true)]
    public sealed class SparkplugTemplateDefinition : global::BriviNex.BaseLib.Info
    {
        #region Public properties

        /// <summary>
        /// Metadata used to qualify the template.
        /// </summary>
        [global::BriviNex.BaseLib.Annotations.ElementsNotNull, global::JetBrains.Annotations.NotNull]
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public StringSparkplugMetadataDictionary MetadataDictionary { get; } = new StringSparkplugMetadataDictionary();

        /// <summary>
        /// The default values of parameters.
        /// </summary>
        [global::BriviNex.BaseLib.Annotations.ElementsNotNull, global::JetBrains.Annotations.NotNull]
        [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
        public global::BriviNex.BaseLib.Collections.Specialized.StringObjectDictionary ParameterDefaultValueDictionary
        {
            get;
        } = new BriviNex.BaseLib.Collections.Specialized.StringObjectDictionary();
        #endregion

        #region Public constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SparkplugTemplateDefinition()
        { }

        /// <summary>
        /// Initializing (cloning) constructor.
        /// </summary>
        /// <param name="templateDefinition">Object to be cloned.</param>
        public SparkplugTemplateDefinition([global::JetBrains.Annotations.NotNull] SparkplugTemplateDefinition templateDefinition)
            : base(global::BriviNex.BaseLib.Diagnostics.Always.PassThroughNonNull(templateDefinition, "templateDefinition"))
        {
            // The base constructor copies the Info state. The two dictionaries get new containers,
            // so edits on the copy don't reach the source.
            MetadataDictionary = new StringSparkplugMetadataDictionary(templateDefinition.MetadataDictionary);
            ParameterDefaultValueDictionary = new BriviNex.BaseLib.Collections.Specialized.StringObjectDictionary(templateDefinition.ParameterDefaultValueDictionary);
            // The source's Version is copied as is. The setter's null check holds because the
            // source's value was checked when it was set.
            Version = templateDefinition.Version;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// This property specifies the version of the template reference by the Sparkplug Payload.Template object instance.
        /// </summary>
        [global::JetBrains.Annotations.NotNull]
        public string Version
        {
            [global::BriviNex.BaseLib.Annotations.ThrowsNothing]
            get => _version;

            // Null is rejected, so Version is never null. It starts as an empty string.
            [global::BriviNex.BaseLib.Annotations.Throws(typeof(global::System.ArgumentNullException))]
            set => _version = global::BriviNex.BaseLib.Diagnostics.Always.PassThroughNonNull(value, "value");
        }
        // backing variable
        [global::JetBrains.Annotations.NotNull]
        private string _version = string.Empty;
        #endregion
    }
}
