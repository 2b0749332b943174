using System;

namespace Autotrack.Annotations
{
    /// <summary>
    /// Marks a method that raises PropertyChanged for the property named in its argument
    /// (a code-analysis hint only).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
