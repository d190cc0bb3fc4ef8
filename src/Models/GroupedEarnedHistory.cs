/*
 * Groups earn history rows for one member in a collection that also carries the member's name,
 * role and total points. An Expanded flag lets a list bind to whether the group is open. Setting
 * Expanded raises change notices for itself and for StateIcon, so a bound view swaps the arrow
 * image when a group opens or closes.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FendaRex.Solmeza.Models
{
    public class GroupedEarnedHistory : ObservableCollection<EarnHistoryApiResponse>, INotifyPropertyChanged
    {
        public string MemberCode { get; set; }
        public string MemberName { get; set; }
        public string MemberRole { get; set; }
        /// <summary>
        /// This is not computed from the rows; whoever builds the group sets it.
        /// </summary>
        public double TotalPoints { get; set; }

        bool _expanded;
        public bool Expanded
        {
            get
            {
                return _expanded;
            }
            set
            {
                // Assigning the current value raises no event.
                if (_expanded != value)
                {
                    _expanded = value;
                    OnPropertyChanged("Expanded");
                    OnPropertyChanged("StateIcon");
                }
            }
        }

        public string StateIcon
        {
            get
            {
                // StateIcon is derived only from Expanded, which is why the Expanded setter also
                // announces it.
                if (!Expanded)
                    return "FendaRex.Solmeza.Images.icon_arrow_right.svg";
                else
                    return "FendaRex.Solmeza.Images.icon_arrow_down.svg";
            }
        }

        /// <summary>
        /// Bindings that subscribe through INotifyPropertyChanged receive the notices raised by
        /// OnPropertyChanged below.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }



    }
}
