/*
 * Names three window views: relations, tribe summary and leader change.
 */
using I2.Loc;
using Junkhive.Audio;
using OldLEGACY_Conditions;
using PC.Citizens;
using RVLocalization;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace PC.ViewModels
{
    public enum WindowState
    {
        RelationsView,
        TribeSummaryView,
        ChangeLeaderView
    }
}
