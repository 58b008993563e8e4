using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Formatting
{
    /// <summary>
    /// Formats objects of type <typeparamref name="T"/> by patterns made of custom specifiers and literal text.
    /// </summary>
    /// <typeparam name="T">The type of the objects to format.</typeparam>
    /// <remarks>
    /// A format is a standard format name (<see cref="DefineStandardFormat"/>) or a pattern; null or empty stands for
    /// <see cref="DefaultFormat"/>. A pattern has sections separated by ';' (<see cref="SelectSection"/> picks one). In a
    /// section the longest matching specifier is replaced by its text, with an optional parameter in (nestable)
    /// parentheses, e.g. "Vt(N)"; quoted text is copied without the quotes, '\' copies the next character, and anything
    /// else is copied as it is.
    /// </remarks>
    [ExceptionContractAnnotation(true)]
    public abstract class CommonFormatter<T>
    {
        #region Nested types

        /// <summary>
        /// A registered custom specifier.
        /// </summary>
        private sealed record Specifier(string Name, bool HasParameter, string DefaultParameter,
            Func<T, string, IFormatProvider, string> Function);

        /// <summary>
        /// A part of a parsed section: either literal text, or a specifier with its parameter.
        /// </summary>
        private readonly record struct Element(string Literal, Specifier Specifier, string Parameter);

        #endregion

        #region Fields

        private readonly Dictionary<string, string> _standardFormatDictionary = new Dictionary<string, string>(StringComparer.Ordinal);

        private readonly Dictionary<string, Specifier> _specifierDictionary = new Dictionary<string, Specifier>(StringComparer.Ordinal);

        private int _maximumSpecifierLength;

        #endregion

        #region Public members

        /// <summary>
        /// Gets or sets the format used when the format given to <see cref="Format"/> is null or empty.
        /// </summary>
        [CanBeNull]
        public string DefaultFormat { get; set; }

        /// <summary>
        /// Formats an object.
        /// </summary>
        /// <param name="format">A standard format name or a pattern; null or empty for <see cref="DefaultFormat"/>.</param>
        /// <param name="arg">The object to format.</param>
        /// <param name="formatProvider">The format provider passed to the specifier functions (may be null).</param>
        /// <returns>The formatted text; an empty string when <paramref name="arg"/> is null.</returns>
        /// <exception cref="FormatException">A specifier function rejected its parameter.</exception>
        [NotNull]
        [Throws(typeof(FormatException))]
        public string Format([CanBeNull] string format, [CanBeNull] T arg, [CanBeNull] IFormatProvider formatProvider)
        {
            if (arg is null)
                return "";

            if (string.IsNullOrEmpty(format))
                format = DefaultFormat ?? "";
            string pattern = _standardFormatDictionary.TryGetValue(format, out string standardPattern)
                ? standardPattern
                : format;

            List<List<Element>> sections = Parse(pattern);
            int sectionIndex = Math.Min(Math.Max(0, SelectSection(sections.Count, arg)), sections.Count - 1);

            var builder = new StringBuilder();
            foreach (Element element in sections[sectionIndex])
            {
                if (element.Specifier is null)
                    builder.Append(element.Literal);
                else
                    builder.Append(element.Specifier.Function(arg, element.Parameter, formatProvider));
            }
            return builder.ToString();
        }

        #endregion

        #region Protected members

        /// <summary>
        /// Defines a custom specifier without a parameter.
        /// </summary>
        /// <param name="specifier">The specifier text, e.g. "Ht".</param>
        /// <param name="func">The function that gives the text for an object and a format provider.</param>
        /// <exception cref="ArgumentNullException">An argument is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="specifier"/> is empty or holds a reserved character.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(ArgumentException))]
        protected void DefineCustomSpecifier([NotNull] string specifier, [NotNull] Func<T, IFormatProvider, string> func)
        {
            Always.RequiresNotNull(func, nameof(func));
            ValidateSpecifierName(specifier, nameof(specifier));

            AddSpecifier(new Specifier(specifier, false, null, (arg, parameter, formatProvider) => func(arg, formatProvider)));
        }

        /// <summary>
        /// Defines a custom specifier that takes a parameter.
        /// </summary>
        /// <param name="specifier">
        /// The specifier text, optionally followed by the default parameter in parentheses, e.g. "Vt()" or
        /// "T(!yyyy'-'MM'-'dd)". Without parentheses the default parameter is empty.
        /// </param>
        /// <param name="func">The function that gives the text for an object, a parameter and a format provider.</param>
        /// <exception cref="ArgumentNullException">An argument is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="specifier"/> is malformed.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(ArgumentException))]
        protected void DefineCustomSpecifier([NotNull] string specifier, [NotNull] Func<T, string, IFormatProvider, string> func)
        {
            Always.RequiresNotNull(specifier, nameof(specifier));
            Always.RequiresNotNull(func, nameof(func));

            string name = specifier;
            string defaultParameter = "";
            int openIndex = specifier.IndexOf('(');
            if (openIndex >= 0)
            {
                Always.Requires(specifier[specifier.Length - 1] == ')', nameof(specifier),
                    "The default parameter of a specifier must be enclosed in parentheses at its end.");
                name = specifier.Substring(0, openIndex);
                defaultParameter = specifier.Substring(openIndex + 1, specifier.Length - openIndex - 2);
            }
            ValidateSpecifierName(name, nameof(specifier));

            AddSpecifier(new Specifier(name, true, defaultParameter, func));
        }

        /// <summary>
        /// Defines a standard format, i.e. a name that stands for a pattern.
        /// </summary>
        /// <param name="name">The name of the format (case-sensitive), e.g. "G".</param>
        /// <param name="pattern">The pattern, e.g. "V {Vt(N)} @T;V {Vt(N)}".</param>
        /// <exception cref="ArgumentNullException">An argument is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="name"/> is empty.</exception>
        [Throws(typeof(ArgumentNullException))]
        [Throws(typeof(ArgumentException))]
        protected void DefineStandardFormat([NotNull] string name, [NotNull] string pattern)
        {
            Always.RequiresNotNull(name, nameof(name));
            Always.RequiresNotNull(pattern, nameof(pattern));
            Always.Requires(name.Length > 0, nameof(name), "The name of a standard format must not be empty.");

            _standardFormatDictionary[name] = pattern;
        }

        /// <summary>
        /// Selects the section of the pattern used to format an object.
        /// </summary>
        /// <param name="count">The number of sections in the pattern (1 or more).</param>
        /// <param name="arg">The object to format.</param>
        /// <returns>The index of the section; values out of range are moved to the nearest valid index. The base returns 0.</returns>
        [ThrowsNothing]
        protected virtual int SelectSection(int count, [NotNull] T arg)
        {
            return 0;
        }

        #endregion

        #region Private methods

        private void AddSpecifier([NotNull] Specifier specifier)
        {
            _specifierDictionary[specifier.Name] = specifier;
            _maximumSpecifierLength = Math.Max(_maximumSpecifierLength, specifier.Name.Length);
        }

        private static void ValidateSpecifierName([NotNull] string name, [NotNull] string parameterName)
        {
            Always.RequiresNotNull(name, parameterName);
            Always.Requires(name.Length > 0 && name.IndexOfAny(new[] { '(', ')', ';', '\'', '"', '\\' }) < 0, parameterName,
                "A specifier must be non-empty and must not contain parentheses, ';', quotes or '\\'.");
        }

        /// <summary>
        /// Returns the index of the ')' that closes the '(' at <paramref name="openIndex"/>, or -1.
        /// </summary>
        private static int FindClosingParenthesis([NotNull] string pattern, int openIndex)
        {
            int depth = 0;
            char quote = '\0';
            for (int index = openIndex; index < pattern.Length; index++)
            {
                char c = pattern[index];
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                    continue;
                }
                switch (c)
                {
                    case '\\':
                        index++;
                        break;
                    case '\'':
                    case '"':
                        quote = c;
                        break;
                    case '(':
                        depth++;
                        break;
                    case ')':
                        if (--depth == 0)
                            return index;
                        break;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the longest specifier that starts at <paramref name="index"/>, or null.
        /// </summary>
        [CanBeNull]
        private Specifier MatchSpecifier([NotNull] string pattern, int index)
        {
            for (int length = Math.Min(_maximumSpecifierLength, pattern.Length - index); length > 0; length--)
            {
                if (_specifierDictionary.TryGetValue(pattern.Substring(index, length), out Specifier specifier))
                    return specifier;
            }
            return null;
        }

        /// <summary>
        /// Splits a pattern into sections of literal text and specifiers.
        /// </summary>
        [NotNull]
        private List<List<Element>> Parse([NotNull] string pattern)
        {
            var sections = new List<List<Element>> { new List<Element>() };
            var literal = new StringBuilder();

            void FlushLiteral()
            {
                if (literal.Length == 0)
                    return;
                sections[sections.Count - 1].Add(new Element(literal.ToString(), null, null));
                literal.Clear();
            }

            int index = 0;
            while (index < pattern.Length)
            {
                char c = pattern[index];
                switch (c)
                {
                    case '\\':
                        // A '\' at the very end is copied as it is.
                        literal.Append((index + 1 < pattern.Length) ? pattern[index + 1] : c);
                        index += 2;
                        continue;
                    case '\'':
                    case '"':
                        // An unterminated quote runs to the end of the pattern.
                        int endIndex = pattern.IndexOf(c, index + 1);
                        if (endIndex < 0)
                            endIndex = pattern.Length;
                        literal.Append(pattern, index + 1, endIndex - index - 1);
                        index = endIndex + 1;
                        continue;
                    case ';':
                        FlushLiteral();
                        sections.Add(new List<Element>());
                        index++;
                        continue;
                }

                Specifier specifier = MatchSpecifier(pattern, index);
                if (specifier is null)
                {
                    literal.Append(c);
                    index++;
                    continue;
                }

                FlushLiteral();
                index += specifier.Name.Length;
                string parameter = specifier.DefaultParameter;
                if (specifier.HasParameter && index < pattern.Length && pattern[index] == '(')
                {
                    // An unclosed '(' is literal text, and the default parameter applies.
                    int closeIndex = FindClosingParenthesis(pattern, index);
                    if (closeIndex >= 0)
                    {
                        parameter = pattern.Substring(index + 1, closeIndex - index - 1);
                        index = closeIndex + 1;
                    }
                }
                sections[sections.Count - 1].Add(new Element(null, specifier, parameter));
            }
            FlushLiteral();

            return sections;
        }

        #endregion
    }
}
