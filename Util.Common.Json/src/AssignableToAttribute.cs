/*
 * Declares a repeatable attribute for classes or structs that carries a container type and a
 * required flag.
 */
namespace Util.Common.Json
{
    using System;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple=true)]
    public class AssignableToAttribute : Attribute
    {
        public Type SpecContainerType { get; set; }

        public bool Required { get; set; }        
    }
}
