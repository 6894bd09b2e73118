 /*
  * Gives derived classes a PropertyChanged event and a helper to raise it; CallerMemberName fills
  * in the calling property's name when no name is passed.
  */
 using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DaltaLio.Helpers
{
    public class HasNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "") { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
    }
}
