/*
 * Declares a memberless marker attribute that may only annotate properties.
 */
namespace Util.Common.Json
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public class SynergyObjectAttribute : Attribute
    {
    }
}
