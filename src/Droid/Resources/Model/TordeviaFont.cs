using Android.Content.Res;
using Android.Widget;

namespace Gold_Ticker.Droid.Resources.Model
{
    /// <summary>
    /// Font roles passed to TordeviaStyle.setFont. Reordering them changes the values of any stored
    /// ones.
    /// </summary>
    public enum TordeviaFont { 

        BigHeadline,
        ServiceHeadline,
        BlackButtomButton,
        StandardText,
        StandardText2,
        StandardTextSelected,
        MenuBigText,
        MenuButtonText,
        BlackHeaderText,
        SubHeadline,
        ListItemHeadline,
        ListItemText,
        DistanzBig,
        DistanzSmall,
        PreiseLastUpdate,
        PreiseButton,
        PreiseListItemName,
        PreiseListItemVK,
        PreiseListItemVK2,
        PreiseListItemAK,
        PreiseListItemSetAlarm,
        PreiseListLondonspot,
        Debug
    }
}
