/*
 * A marker attribute for classes only; it carries no data.
 */
using System;

namespace Solitaire
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NoLogPrefixAttribute : Attribute
    {
    }
}
