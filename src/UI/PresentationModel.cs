using System.ComponentModel;

namespace Zalmelin.Security.SecurityHealthCheck.UI
{
    /// <summary>
    /// Base of the screens' models: raises PropertyChanged for the bindings.
    /// </summary>
    public abstract class PresentationModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
