/*
 * Models of the field hiring forms: a bank account type, a withholding state, documents A, B and C
 * each with an optional expiry date, and the editor's current tab.
 */
namespace PrinoZa.Shared.Models
{
    public class FieldHiring_HR
    {
        public string BankAccountType { get; set; }
    }

    public class FieldHiring_SW4
    {
        public string State { get; set; }
    }

    public class FieldHiring_I9
    {
        public string DocTypeA { get; set; }
        public DateTime? DateExpireDocA { get; set; }
        public string DocTypeB { get; set; }
        public DateTime? DateExpireDocB { get; set; }
        public string DocTypeC { get; set; }
        public DateTime? DateExpireDocC { get; set; }
    }

    public class FieldHiring_FW4
    {
    }

    public class WhatDocument
    {
    }

    public class I9DocLists
    {
    }

    public class I9CitizenStatus
    {
    }

    /// <summary>
    /// The field hiring editor's state: which tab shows.
    /// </summary>
    public class FieldHiringEditViewModel
    {
        public FieldHiringTabs WhichTab { get; set; }

        /// <summary>
        /// Members take values from 0 in declaration order, so a new FieldHiringEditViewModel opens
        /// on ProfileDetails.
        /// </summary>
        public enum FieldHiringTabs
        {
            ProfileDetails,
            Benefits,
            Agreements,
            StateWH,
            PayPayroll,
            I9,
            Attestation
        }
    }
}
