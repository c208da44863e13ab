using System.Collections.Generic;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Tuning
{
    internal class GetLnbTypesOperation : Operation
    {
        /// <summary>
        /// The Ku linear LNB with its fixed frequencies, and the custom LNB whose frequencies the
        /// user enters.
        /// </summary>
        public IList<LnbType> Execute()
        {
            return new List<LnbType>()
            {
                new LnbType()
                {
                    Key = LnbType.KuLinearLnbTypeKey,
                    Name = "Ku Linear",
                    LowOscillatorFrequency = LnbType.KuLinearLowOscillatorFrequency,
                    HighOscillatorFrequency = LnbType.KuLinearHighOscillatorFrequency,
                    LnbSwitchFrequency = LnbType.KuLinearLnbSwitchFrequency
                },
                new LnbType() { Key = LnbType.CustomLnbTypeKey, Name = "Custom" }
            };
        }
    }
}
