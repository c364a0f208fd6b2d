/*
 * Collects DataAnnotations errors for an object. With validateAllProperties, every validation
 * attribute on its properties is checked, not only Required, and the errors are returned rather
 * than thrown. A valid object gives an empty list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace elnotec.logger.Concrets
{
    public static class Validation
    {
        public static IEnumerable<ValidationResult> ValidationErrors(object obj)
        {
            List<ValidationResult> results = new List<ValidationResult>();

            ValidationContext context = new ValidationContext(obj, serviceProvider: null, items: null);

            Validator.TryValidateObject(obj, context, results, validateAllProperties: true);

            return results;
        }
    }
}
