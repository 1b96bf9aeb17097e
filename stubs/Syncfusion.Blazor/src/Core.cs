// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor
{
    /// <summary>Filter operators the client names.</summary>
    public enum Operator { None, Contains, StartsWith, EndsWith, Equal, NotEqual }

    /// <summary>Base of every stand-in component: absorbs the attributes the stand-in does not use.</summary>
    public abstract class SfBaseComponent : ComponentBase
    {
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? UnusedAttributes { get; set; }
        [Parameter] public string? ID { get; set; }
        [Parameter] public string? CssClass { get; set; }

        /// <summary>Passes through plain HTML attributes (class, style, id, title...) but no event handlers.</summary>
        protected void AddHtmlAttributes(RenderTreeBuilder b, int seq)
        {
            if (UnusedAttributes == null) return;
            foreach (var (k, v) in UnusedAttributes)
                if (v is string && k == k.ToLowerInvariant() && !k.StartsWith("on") && k != "class" && k != "type") b.AddAttribute(seq, k, v);
        }

        /// <summary>Invokes a handler passed as a raw attribute (e.g. "onchange"), if any.</summary>
        protected Task InvokeRawAsync(string name, object arg)
        {
            if (UnusedAttributes != null && UnusedAttributes.TryGetValue(name, out var h))
            {
                if (h is EventCallback<ChangeEventArgs> cb && arg is ChangeEventArgs e) return cb.InvokeAsync(e);
                if (h is EventCallback cb2) return cb2.InvokeAsync(arg);
                // A bare method passed as an attribute: run it with its owner as receiver, so the owner re-renders.
                if (h is MulticastDelegate d) return new EventCallback(d.Target as IHandleEvent, d).InvokeAsync(arg);
            }
            return Task.CompletedTask;
        }

        internal void Rerender() => InvokeAsync(StateHasChanged);
    }

    internal static class Util
    {
        /// <summary>Value of a field (nested "A.B" allowed) of an object or of a dictionary row (ExpandoObject).</summary>
        public static object? Get(object? item, string? field)
        {
            if (item == null || string.IsNullOrEmpty(field)) return null;
            foreach (var part in field.Split('.'))
            {
                if (item == null) return null;
                if (item is IDictionary<string, object?> d) { d.TryGetValue(part, out item); continue; }
                var p = item.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p != null) { item = p.GetValue(item); continue; }
                var f = item.GetType().GetField(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                item = f?.GetValue(item);
            }
            return item;
        }

        public static void Set(object? item, string? field, object? value)
        {
            if (item == null || string.IsNullOrEmpty(field)) return;
            if (item is IDictionary<string, object?> d) { d[field] = value; return; }
            var p = item.GetType().GetProperty(field, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (p != null && p.CanWrite) p.SetValue(item, To(value, p.PropertyType));
        }

        /// <summary>Formats a value with a .NET/Syncfusion format string ("C2", "N2", "d", "####.####").</summary>
        public static string Format(object? value, string? format)
        {
            if (value == null) return "";
            if (!string.IsNullOrEmpty(format) && value is IFormattable f)
            {
                try { return f.ToString(format, CultureInfo.CurrentCulture); } catch (FormatException) { }
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture) ?? "";
        }

        public static T? To<T>(object? value) => (T?)To(value, typeof(T));

        public static object? To(object? value, Type t)
        {
            var u = Nullable.GetUnderlyingType(t) ?? t;
            if (value == null || (value is string s0 && s0 == "" && u != typeof(string)))
                return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(value)) return value;
            try
            {
                if (value is string s)
                {
                    var conv = TypeDescriptor.GetConverter(u);
                    return conv.ConvertFromString(null, CultureInfo.InvariantCulture, s);
                }
                if (u.IsEnum) return Enum.ToObject(u, value);
                if (u == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
                return Convert.ChangeType(value, u, CultureInfo.InvariantCulture);
            }
            catch (Exception) { return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null; }
        }

        public static string Invariant(object? v) => v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : v?.ToString() ?? "";

        /// <summary>Calls an EventCallback's handler synchronously, without re-rendering its owner (for render-time hooks such as QueryCellInfo).</summary>
        public static void CallNow<T>(EventCallback<T> cb, T arg)
        {
            if (!cb.HasDelegate) return;
            var d = typeof(EventCallback<T>).GetField("Delegate", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(cb) as Delegate;
            if (d != null) _ = CallAsync(d, arg);
        }

        public static Task CallAsync(Delegate d, object? arg)
        {
            var r = d.Method.GetParameters().Length == 0 ? d.DynamicInvoke() : d.DynamicInvoke(arg);
            return r as Task ?? Task.CompletedTask;
        }

        public static IEnumerable<object?> Items(IEnumerable? src) => src == null ? Array.Empty<object?>() : src.Cast<object?>();
    }
}

// Namespaces the client imports but uses nothing from.
namespace Syncfusion.Blazor.Data { internal static class Placeholder { } }
namespace Syncfusion.Blazor.Data.Internal { internal static class Placeholder { } }
namespace Syncfusion.Blazor.Filter.Internal { internal static class Placeholder { } }
namespace Syncfusion.Blazor.LinearGauge { internal static class Placeholder { } }
namespace Syncfusion.Blazor.Splitter { internal static class Placeholder { } }
namespace Syncfusion.Blazor.Layouts { internal static class Placeholder { } }
namespace Syncfusion.Blazor.Calendars { internal static class Placeholder { } }
