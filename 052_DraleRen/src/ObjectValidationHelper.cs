/*
 * Runs the data-annotation validators on an object, checking every property, and copies each
 * failure into a ModelStateDictionary keyed by location and member name.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.ModelBinding;

namespace DraleRen
{
    class ObjectValidationHelper
    {
        public static bool IsObjectValid(object objectToValidate, ModelStateDictionary modelState)
        {
            return IsObjectValid(objectToValidate, modelState, "");
        }

        public static bool IsObjectValid(object objectToValidate, ModelStateDictionary modelState, string location)
        {
            var validationContext = new ValidationContext(objectToValidate, null, null);
            var validationresults = new List<ValidationResult>();
            var result = Validator.TryValidateObject(objectToValidate, validationContext, validationresults, validateAllProperties: true);

            if(!result)
            {
                foreach (var validationResult in validationresults)
                {
                    foreach (var membername in validationResult.MemberNames)
                    {
                        // Keys are the location, a dot, then the member: location 'address' with
                        // member 'City' gives 'address.City', while the two-argument overload
                        // gives '.City'. A failure that names no members adds nothing, so false
                        // can return with the model state unchanged.
                        modelState.AddModelError(location + "." + membername, validationResult.ErrorMessage);
                    }
                }
            }

            return result;
        }
    }
}
