using System.ComponentModel;

namespace UndoIt
{
    /// <summary>
    /// De iiklik Olunca Tetiklenen S覺n覺f
    /// </summary>
    public abstract class PropertyChangedBase:INotifyPropertyChanged
    {
        /// <summary>
        /// Listeners receive this object as sender and the changed property's name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// De iiklik Olunca Tetiklenen Event Fonksiyonu
        /// </summary>
        /// <param name="_propertyName">De iiklik Yap覺lan Objenin Ad覺</param>
        protected void OnPropertyChanged(string _propertyName)
        {
            // With no subscribers the event field is null, so invoking it unchecked would throw
            // NullReferenceException.
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(_propertyName));
            }
        }
    }
}
