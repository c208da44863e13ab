/*
 * Wraps data objects for display: UiServiceSummary reads through to a ServiceSummary's fields and
 * adds a UserDefined mark and a prefix filter check, UiProvider builds the provider choices with
 * two fixed entries in front, and TextValuePair pairs a value with its shown text.
 */
using System;
using System.Collections.Generic;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;


namespace BelveNo.Recorder.UI.Process
{
    public class UiServiceSummary
    {
        public UiServiceSummary(ServiceSummary serviceSummary)
        {
            ServiceSummary = serviceSummary;
            // Summaries wrapped with this constructor, including every one from
            // ToUiServiceSummaries, count as not user defined.
            UserDefined = false;
        }

        public UiServiceSummary(ServiceSummary serviceSummary, bool userDriven)
        {
            ServiceSummary = serviceSummary;
            UserDefined = userDriven;
        }

        public ServiceSummary ServiceSummary { get; private set; }

        public bool UserDefined { get; set; }

        public Guid ServiceId
        {
            get { return ServiceSummary.ServiceId; }
        }

        public int? LogicalChannelNumber
        {
            get { return ServiceSummary.LogicalChannelNumber; }
        }

        /// <summary>
        /// Virtual, and MatchesFilter reads it through this, so a subclass's override also changes
        /// filtering.
        /// </summary>
        public virtual string DisplayName
        {
            get { return ServiceSummary.DisplayName; }
        }

        public string ProviderName
        {
            get { return ServiceSummary.ProviderName; }
        }

        public TuningFlags TuningFlags
        {
            get { return ServiceSummary.TuningFlags; }
        }

        public bool MatchesFilter(CardMappingFilter filter)
        {
            Boolean returnValue = true;

            // Only display name and provider name are checked, each as a case-insensitive
            // invariant-culture prefix, and an empty or null filter field passes everything; both
            // must match when both are set. Example: name "bb" with no provider matches "BBC One"
            // from any provider.
            if (String.IsNullOrEmpty(filter.ServiceDisplayName) == false &&
                this.DisplayName.StartsWith(filter.ServiceDisplayName, StringComparison.InvariantCultureIgnoreCase) == false)
            {
                returnValue = false;
            }

            if (String.IsNullOrEmpty(filter.ProviderName) == false &&
                this.ProviderName.StartsWith(filter.ProviderName, StringComparison.InvariantCultureIgnoreCase) == false)
            {
                returnValue = false;
            }

            return returnValue;
        }

        public static IList<UiServiceSummary> ToUiServiceSummaries(IList<ServiceSummary> serviceSummaries)
        {
            List<UiServiceSummary> list = new List<UiServiceSummary>();
            foreach (ServiceSummary serviceSummary in serviceSummaries)
            {
                list.Add(new UiServiceSummary(serviceSummary));
            }
            return list;
        }
    }

    public class UiProvider
    {
        private string _alternateText;

        public UiProvider(string provider)
        {
            Provider = provider;
        }

        public UiProvider(string provider, string alternateText)
        {
            Provider = provider;
            _alternateText = alternateText;
        }

        public string Provider { get; private set; }

        public string DisplayName
        {
            get
            {
                // Falls back to the raw provider value when no alternate text was given or it is
                // empty.
                if (String.IsNullOrEmpty(_alternateText) == false)
                    return _alternateText;
                
                return Provider;
            }
        }

        /// <summary>
        /// Provider value of the first list entry; NoProviderValue is the value of the second.
        /// </summary>
        public static readonly string AllValue = null;
        public static readonly string NoProviderValue = string.Empty;
        
        public static IList<UiProvider> ToUiProviders(List<string> providers, string emptyProviderText)
        {
            List<UiProvider> list = new List<UiProvider>();
            // Its alternate text is empty, so this entry's DisplayName falls back to its Provider
            // value.
            list.Add(new UiProvider(AllValue, string.Empty));

            // Remove "(No Provider)" should it exist in core result list, since we always add it anyway.
            providers.RemoveAll(p => p == NoProviderValue);
            // RemoveAll above modifies the caller's list in place, so this is the only no-provider
            // entry. Example: "A", NoProviderValue, "B" yields the AllValue entry, the no-provider
            // entry, "A", "B".
            list.Add(new UiProvider(NoProviderValue, emptyProviderText)); // No provider name.
            foreach (string provider in providers)
            {
                list.Add(new UiProvider(provider));
            }
            return list;
        }
    }

    public class TextValuePair<T>
    {
        public TextValuePair(T value, string text)
        {
            Value = value;
            Text = text;
        }

        public string Text
        {
            get;
            private set;
        }

        public T Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns Text, so anything that formats the pair through ToString shows its text rather
        /// than its value.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
