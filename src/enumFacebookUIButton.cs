/*
 * Defines nine button identifiers as a plain enumeration with no behaviour.
 */
using UnityEngine;

public enum enumFacebookUIButton
{
    /// <summary>
    /// Values are numbered 0 to 8 in this order, so reordering them changes their numbers.
    /// </summary>
    CloseMessage, CloseLeaderboard,
    Invite, Login,
    showMessage, showScores, ClosePermission, BtnPermission, ShowPermission
}
