/*
 * After the base class has notified listeners, every property change notification also increments
 * SaveRequest.NumberOfRequests.
 */
using System.ComponentModel;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.Helpers
{
    public class ExtendedMvxNavigatingObject : MvxNavigatingObject
    {
        public override void RaisePropertyChanged (PropertyChangedEventArgs changedArgs)
        {
            base.RaisePropertyChanged (changedArgs);
            SaveRequest.NumberOfRequests++;
        }
    }
}
