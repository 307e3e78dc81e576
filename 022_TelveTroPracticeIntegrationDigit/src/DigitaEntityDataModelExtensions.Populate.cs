using System;
using System.Collections.Generic;
using Digita.Integration.Client.ImportLog;
using Digita.Integration.Common.Xps.DomainModel;
using Digita.Integration.Common.Xps.DomainModel.Contacts;

namespace TelveTro.Practice.Integration.Digita
{
    public static partial class DigitaEntityDataModelExtensions
    {
        /// <summary>
        /// Fills the model from an entity received from the integration service: its contact details become
        /// the model's postal addresses, phone numbers and e-mail addresses (checked against the local column
        /// lengths, problems going to the exception log).
        /// </summary>
        public static DigitaEntityDataModel PopulateFromDigita(this DigitaEntityDataModel model, IPracticeDomain source, ImportExceptionLog exceptionLog)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            if (source == null) throw new ArgumentNullException(nameof(source));

            if (source is IEnumerable<IContactDetail> details)
            {
                foreach (var detail in details)
                {
                    switch (detail)
                    {
                        case IPostalContact postal:
                            model.AddPostalAddress(new DigitaAddressDataModel().PopulateFromDigita(postal, exceptionLog));
                            break;
                        case ITelephoneNumberContact phone:
                            model.AddPhoneNumber(new DigitaPhoneDataModel().PopulateFromDigita(phone, exceptionLog));
                            break;
                        case IEmailContact email:
                            model.AddEmailAddress(new DigitaEmailDataModel().PopulateFromDigita(email));
                            break;
                    }
                }
            }

            return model;
        }
    }
}
