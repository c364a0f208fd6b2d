/*
 * Marker attribute with no members, allowed once per parameter, field or property.
 */
namespace elnotec.logger.data.access.Helpers.Attributes
{
    using System;

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class CSVIgnore : Attribute
    {
    }
}
