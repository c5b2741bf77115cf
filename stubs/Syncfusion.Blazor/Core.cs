// Stand-in for the Syncfusion Blazor library, which is not served here: the root namespace
// (Operator, the string localizer interface, AddSyncfusionBlazor) and the small base the
// stand-in components share. Only what the UI (003_PelrifenUIWeb) uses; plain HTML, no behaviour
// beyond what its pages call.
using System.Globalization;
using System.Reflection;
using System.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace Syncfusion.Blazor
{
    /// <summary>Filter operators of the grid's filter settings and columns.</summary>
    public enum Operator
    {
        None, Equal, NotEqual, Contains, StartsWith, EndsWith, GreaterThan, GreaterThanOrEqual,
        LessThan, LessThanOrEqual, DoesNotContain, DoesNotStartWith, DoesNotEndWith, IsNull, IsNotNull, IsEmpty, IsNotEmpty, Like, Wildcard
    }

    /// <summary>Text source of the components (the UI implements it over its own resources).</summary>
    public interface ISyncfusionStringLocalizer
    {
        string GetText(string key);
        ResourceManager ResourceManager { get; }
    }

    public class GlobalOptions
    {
        public bool IgnoreScriptIsolation { get; set; }
        public bool EnableRtl { get; set; }
    }

    public static class SyncfusionBlazorServiceExtensions
    {
        /// <summary>Nothing to register: the stand-in components need no services.</summary>
        public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services, Action<GlobalOptions>? configure = null)
        {
            configure?.Invoke(new GlobalOptions());
            return services;
        }
    }

    /// <summary>License call some programs make at start; does nothing here.</summary>
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string key) { }
    }

    /// <summary>Base of the stand-in components: takes any extra attributes the pages pass.</summary>
    public abstract class SfBaseComponent : ComponentBase
    {
        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object>? HtmlAttributes { get; set; }

        [Parameter] public string? ID { get; set; }

        /// <summary>Attributes for the outer element (the page's plus id and class).</summary>
        protected IEnumerable<KeyValuePair<string, object>> Attrs(string? cssClass = null)
        {
            var d = HtmlAttributes is null ? new Dictionary<string, object>() : new Dictionary<string, object>(HtmlAttributes);
            if (!string.IsNullOrEmpty(ID)) d["id"] = ID!;
            if (!string.IsNullOrWhiteSpace(cssClass))
                d["class"] = d.TryGetValue("class", out var c) ? $"{c} {cssClass}" : cssClass!;
            return d;
        }

        /// <summary>Re-render from outside a render (methods the pages call).</summary>
        internal Task Rerender() => InvokeAsync(StateHasChanged);
    }

    /// <summary>Reflection helpers: reading a field ("A.B") of a row and formatting values.</summary>
    public static class SfData
    {
        public static object? GetValue(object? item, string? field)
        {
            if (item is null || string.IsNullOrEmpty(field)) return null;
            object? cur = item;
            foreach (var part in field.Split('.'))
            {
                if (cur is null) return null;
                if (cur is System.Data.DataRow dr) { cur = dr.Table.Columns.Contains(part) ? dr[part] : null; continue; }
                if (cur is IDictionary<string, object> dict) { dict.TryGetValue(part, out cur); continue; }
                var t = cur.GetType();
                var p = t.GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p != null) { cur = p.GetValue(cur); continue; }
                var f = t.GetField(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                cur = f?.GetValue(cur);
            }
            return cur;
        }

        public static Type? GetFieldType(Type? type, string? field)
        {
            if (type is null || string.IsNullOrEmpty(field)) return null;
            Type? cur = type;
            foreach (var part in field.Split('.'))
            {
                if (cur is null) return null;
                var p = cur.GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                cur = p?.PropertyType ?? cur.GetField(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.FieldType;
            }
            return cur;
        }

        /// <summary>Sets a field from a value, converting it to the field's type. Returns false when it can't.</summary>
        public static bool SetValue(object? item, string? field, object? value)
        {
            if (item is null || string.IsNullOrEmpty(field)) return false;
            var parts = field.Split('.');
            object? target = item;
            for (int i = 0; i < parts.Length - 1; i++) target = GetValue(target, parts[i]);
            if (target is null) return false;
            var t = target.GetType();
            var p = t.GetProperty(parts[^1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (p is null || !p.CanWrite) return false;
            try { p.SetValue(target, ConvertTo(value, p.PropertyType)); return true; }
            catch { return false; }
        }

        public static object? ConvertTo(object? value, Type type)
        {
            var u = Nullable.GetUnderlyingType(type);
            if (value is null || (value is string s0 && s0.Length == 0 && (u != null || type != typeof(string))))
                return u != null || !type.IsValueType ? null : Activator.CreateInstance(type);
            var target = u ?? type;
            if (target.IsInstanceOfType(value)) return value;
            if (target.IsEnum) return Enum.Parse(target, value.ToString()!, true);
            if (value is string s)
            {
                if (target == typeof(DateTime)) return DateTime.Parse(s, CultureInfo.CurrentCulture);
                if (target == typeof(decimal) || target == typeof(double) || target == typeof(float))
                    return Convert.ChangeType(decimal.Parse(s.Replace(" ", ""), NumberStyles.Any, CultureInfo.CurrentCulture), target, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
        }

        /// <summary>Formats a value with a grid-style format ("N2", "C2", "P2", "dd/MM/yyyy", "{0:n2}").</summary>
        public static string Format(object? value, string? format)
        {
            if (value is null) return "";
            if (string.IsNullOrEmpty(format)) return value is IFormattable f0 && value is DateTime ? f0.ToString("d", CultureInfo.CurrentCulture) : value.ToString() ?? "";
            try
            {
                if (format.Contains("{0")) return string.Format(CultureInfo.CurrentCulture, format, value);
                // A percent format ("p2") multiplies by 100, as .NET's does: the pages hold fractions of 1.
                if (value is IFormattable f) return f.ToString(format, CultureInfo.CurrentCulture);
            }
            catch (FormatException) { }
            return value.ToString() ?? "";
        }

        public static string Format(object? value, string? format, object? ignored) => Format(value, format);

        /// <summary>Compares two values as the grid's key lookups do (numbers by value, others by Equals).</summary>
        public static bool SameValue(object? a, object? b)
        {
            if (a is null || b is null) return a is null && b is null;
            if (a.Equals(b)) return true;
            try
            {
                if (a is IConvertible && b is IConvertible && a is not string && b is not string)
                    return Convert.ToDecimal(a, CultureInfo.InvariantCulture) == Convert.ToDecimal(b, CultureInfo.InvariantCulture);
            }
            catch { }
            return string.Equals(a.ToString(), b.ToString(), StringComparison.Ordinal);
        }
    }
}

namespace Syncfusion.Blazor.Data
{
    using Syncfusion.Blazor;

    /// <summary>One condition of a <see cref="Query"/>.</summary>
    public class WhereFilter
    {
        public string? Field { get; set; }
        public string? Operator { get; set; }
        public object? value { get; set; }
        public bool IgnoreCase { get; set; }
        public bool IgnoreAccent { get; set; }
        public string? Condition { get; set; }
        public bool IsComplex { get; set; }
        public List<WhereFilter> predicates { get; set; } = new();

        internal bool Matches(object? item)
        {
            var v = SfData.GetValue(item, Field);
            var op = (Operator ?? "equal").ToLowerInvariant();
            var want = value;
            string S(object? o)
            {
                var s = o?.ToString() ?? "";
                if (IgnoreAccent) s = RemoveAccents(s);
                return IgnoreCase ? s.ToLowerInvariant() : s;
            }
            switch (op)
            {
                case "contains": return S(v).Contains(S(want));
                case "startswith": return S(v).StartsWith(S(want));
                case "endswith": return S(v).EndsWith(S(want));
                case "notequal": return !Eq(v, want);
                case "equal": return Eq(v, want);
                case "greaterthan": return Cmp(v, want) > 0;
                case "greaterthanorequal": return Cmp(v, want) >= 0;
                case "lessthan": return Cmp(v, want) < 0;
                case "lessthanorequal": return Cmp(v, want) <= 0;
                default: return true;
            }
            bool Eq(object? a, object? b) => (a is string || b is string) ? S(a) == S(b) : SfData.SameValue(a, b);
        }

        private static int Cmp(object? a, object? b)
        {
            try { return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b)); }
            catch { return string.Compare(a?.ToString(), b?.ToString(), StringComparison.Ordinal); }
        }

        private static string RemoveAccents(string s)
        {
            var n = s.Normalize(System.Text.NormalizationForm.FormD);
            var sb = new System.Text.StringBuilder(n.Length);
            foreach (var c in n)
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark) sb.Append(c);
            return sb.ToString().Normalize(System.Text.NormalizationForm.FormC);
        }
    }

    /// <summary>A list of where-conditions, applied in memory by the grid and the combo box.</summary>
    public class Query
    {
        public List<WhereFilter> Filters { get; } = new();
        public List<string> SelectedFields { get; } = new();

        public Query Where(WhereFilter filter) { Filters.Add(filter); return this; }
        public Query Where(List<WhereFilter> filters) { Filters.AddRange(filters); return this; }
        public Query Where(string field, string @operator, object? value, bool ignoreCase = false, bool ignoreAccent = false)
        {
            Filters.Add(new WhereFilter { Field = field, Operator = @operator, value = value, IgnoreCase = ignoreCase, IgnoreAccent = ignoreAccent });
            return this;
        }
        public Query Select(List<string> fields) { SelectedFields.AddRange(fields); return this; }
        public Query Select(params string[] fields) { SelectedFields.AddRange(fields); return this; }

        public IEnumerable<T> Apply<T>(IEnumerable<T> source) => Filters.Count == 0 ? source : source.Where(x => Filters.All(f => f.Matches(x)));
    }
}

namespace Syncfusion.Blazor.DataVizCommon
{
    /// <summary>Placeholder: the UI only imports this namespace.</summary>
    public enum FontWeight { Normal, Bold }
}

namespace Syncfusion.PdfExport
{
    /// <summary>Placeholder: the UI only imports this namespace.</summary>
    public enum PdfPageOrientation { Portrait, Landscape }
}
