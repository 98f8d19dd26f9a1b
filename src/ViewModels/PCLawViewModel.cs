/*
 * Drives a single law's card in the law interface. It wraps a PCLaw as its Model and exposes
 * properties marked [MVVMBiding] that compute text, colors and button states from three sources:
 * the law, the injected managers, and a local working list of tribes the player has picked. Set
 * copies the law's committed tribes into that list once per law, subscribes to the law's
 * seen-state event, and toggles the stamp and background objects. Refresh reruns Set while a flag
 * suppresses stamp changes. The button handlers call the model to establish, change tribes or
 * suspend, and then re-set the view. OnDisable clears the selection, unsubscribes and interrupts
 * the animators, and localization changes clear the cached translated name.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PC.Citizens;
using PC.Conditions;
using PC.Extensions;
using PC.Laws;
using PC.MVVM;
using PC.Traits;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;
using static ExtensionMethods;
using static LocalizationStaticKeys;
using static PC.Laws.PCLawManager;

namespace PC.ViewModels
{
    /// <summary>
    /// Many getters read Model directly, so bindings must only be read after Set has been given a
    /// law; only a few members, such as IsSuspended, IsPerTribe, IsInstant and ResourcesNeeded,
    /// check for a null Model first.
    /// </summary>
    public class PCLawViewModel : MVVMGenericDefaultViewModel<PCLaw>
    {
        /// <summary>
        /// Raised from Set with the established state, but only on calls that are not a Refresh and
        /// only when the signature, stain and stamp objects are all assigned.
        /// </summary>
        [SerializeField]
        UnityEvent<bool> EventIsRefreshedLawEstablished;

        /// <summary>
        /// Not field-injected; it arrives through the injected Initialize method or through
        /// SetLawManager, and is used for category lookups and the establish-cooldown check.
        /// </summary>
        PCLawManager LawManager;

        [Inject]
        PCCitizenManager CitizenManager;

        [Inject]
        PCResourceManager ResourceManager;

        [Inject]
        PCCitizenInfluenceManager InfluenceManager;

        [Inject]
        PCDefaults Defaults;

        [Inject]
        PCBuildingManager BuildingManager;

        /// <summary>
        /// Invoked from OnEstablishSuspendButtonClick only after the model reports that
        /// establishing succeeded or that the tribe set actually changed.
        /// </summary>
        [Inject(Id = "CoreEventLawEstablishedByPlayer")]
        VM.VMEventVoid CoreEventLawEstablishedByPlayer;

        [SerializeField]
        GameObject EstablishedSignatureStamp;

        [SerializeField]
        GameObject Stain;

        [SerializeField]
        GameObject Stamp;

        [SerializeField]
        GameObject AvailableBG;

        [SerializeField]
        Animator EstablishedBGAnimator;

        [SerializeField]
        Animator SignatureAnimator;

        [SerializeField]
        Animator StampAnimator;

        [SerializeField]
        Animator StainAnimator;

        /// <summary>
        /// Set clears this for an unestablished law and sets it for a suspended, retrievable law
        /// whose retrieve cooldown is off; SetAnimationFinishedForSuspendButtonBool also sets it.
        /// SuspendRetrieveButtonInteractable reads it together with the stamp animator state.
        /// </summary>
        [SerializeField]
        public bool IsStampAnimationFinished;

        /// <summary>
        /// Working selection edited by SelectTribe and DeselectTribe and compared against the
        /// model's committed SelectedTribes to detect a pending change; it is reseeded from the
        /// model when a new law is set and emptied in OnDisable.
        /// </summary>
        List<PCCitizenTribe> SelectedTribes = new List<PCCitizenTribe>();

        [SerializeField]
        PCLawManagerViewModel LawManagerViewModel;

        /// <summary>
        /// Zenject calls this method during injection, which is how LawManager is filled when the
        /// view is built by the container.
        /// </summary>
        [Inject]
        void Initialize(PCLawManager lawManager)
        {
            SetLawManager(lawManager);
        }

        public void SetLawManager(PCLawManager lawManager)
        {
            LawManager = lawManager;
        }

        /// <summary>
        /// Marks that the selection was seeded and the seen-state handler attached for the current
        /// Model; it resets when a different law arrives or on disable, so both steps run once per
        /// law.
        /// </summary>
        bool WasSet;

        /// <summary>
        /// True only for the span of the Set call that Refresh makes, letting Set skip stamp
        /// visibility and the established event.
        /// </summary>
        bool RefreshSet;

        /// <summary>
        /// Keeps repeated OnEnable calls from touching the localization subscription again;
        /// OnDestroy removes the handler.
        /// </summary>
        bool LocalizationEventsRegistered;

        [MVVMBiding]
        public List<PCCitizenTribe> ProvideSelectedTribes => SelectedTribes;

        /// <summary>
        /// Seeds per-law state, passes the law to the base class, and then syncs the established
        /// and available visuals and the stamp-animation flag from the law's state.
        /// </summary>
        public override void Set(PCLaw model)
        {
            // Passing a different law drops WasSet, so the block below reseeds the selection from
            // the new law.
            if (WasSet && Model != model)
            {
                WasSet = false;
            }

            // Seeding only when WasSet is false means Refresh, which calls Set(Model), does not
            // overwrite tribes the player has toggled but not yet committed.
            if (!WasSet && model != null)
            {
                SelectedTribes.Clear();
                SelectedTribes.AddRange(model.SelectedTribes);
                // Attaches whichever Refresh overload matches the event's signature, so a change
                // in the law's seen state re-renders this card.
                model.EventNonSerializedLawSeenStateChanged += Refresh;
                WasSet = true;
            }

            base.Set(model);

            // The visual toggling runs only when these three objects are assigned, so a card built
            // without stamp art still receives the model and its flags.
            if (EstablishedSignatureStamp != null && Stain != null && Stamp != null)
            {
                // For example, an established law shows the signature stamp and the established
                // background and hides the available background, while an unestablished law shows
                // the reverse; the stain is always hidden here because only PlayAnimations turns
                // it on.
                bool isLawEstablished = Model != false && Established;
                EstablishedSignatureStamp.SetActive(isLawEstablished);
                Stain.SetActive(false);
                EstablishedBGAnimator.gameObject.SetActive(isLawEstablished);
                AvailableBG.SetActive(Model && !Established);
                // During Refresh the stamp keeps its current visibility and no event is raised;
                // otherwise the stamp shows only for an established law that is not suspended.
                if (!RefreshSet)
                {
                    Stamp.SetActive(isLawEstablished && IsSuspended == false);
                    EventIsRefreshedLawEstablished?.Invoke(isLawEstablished);
                }
            }

            if (Model)
            {
                if (Established==false)
                {
                    IsStampAnimationFinished = false;
                }
                // IsRetrieveable is false for per-tribe laws, so this shortcut only applies to
                // laws that are suspended and retrieved as a whole.
                if (IsSuspended == true && IsRetrieveable == true && RetrieveCooldownOff == true)
                {
                    IsStampAnimationFinished = true;
                }

            }

        }

        /// <summary>
        /// Removing the handler before adding it guarantees at most one subscription even if the
        /// flag were ever reset.
        /// </summary>
        void OnEnable()
        {
            if (LocalizationEventsRegistered)
            {
                return;
            }

            I2.Loc.LocalizationManager.OnLocalizeEvent -= ResetLocalizedProperties;
            I2.Loc.LocalizationManager.OnLocalizeEvent += ResetLocalizedProperties;
            LocalizationEventsRegistered = true;
        }

        /// <summary>
        /// Lets another component mark the stamp animation as done, so
        /// SuspendRetrieveButtonInteractable stops waiting on the stamp animator's state.
        /// </summary>
        public void SetAnimationFinishedForSuspendButtonBool()
        {
            IsStampAnimationFinished = true;
        }

        /// <summary>
        /// Clearing the cache makes NameTranslated translate again on its next read, and the change
        /// notification makes bindings re-read it in the new language.
        /// </summary>
        void ResetLocalizedProperties()
        {
            _NameTranslated = null;
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Re-applies the current law without reseeding the selection, because WasSet stays true,
        /// and without touching the stamp, because RefreshSet is true during the call.
        /// </summary>
        public void Refresh()
        {
            RefreshSet = true;
            Set(Model);
            RefreshSet = false;
        }

        /// <summary>
        /// One button with three meanings. For a per-tribe law it commits the working tribe
        /// selection. For an unestablished law it establishes. For an established law it suspends,
        /// provided suspension is allowed.
        /// </summary>
        public void OnEstablishSuspendButtonClick()
        {
            if (IsPerTribe)
            {
                // The model decides whether the selection differs from what is in force; the
                // player event fires only when isChanged comes back true.
                Model.TrySetLawForSelectedTribes(SelectedTribes, out bool isChanged);
                if (isChanged)
                {
                    CoreEventLawEstablishedByPlayer.Invoke();
                }
            }
            else if (!Established)
            {
                if (Model.TryToEstablish())
                {
                    CoreEventLawEstablishedByPlayer.Invoke();
                }
            }
            else
            {
                if (CanBeSuspended)
                {
                    Model.TrySuspend(null, true);
                }
            }
        }

        /// <summary>
        /// The isSeen value is not used; this overload only tells bindings to re-read their values.
        /// </summary>
        public void Refresh(bool isSeen)
        {
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Toggles between suspend and retrieve. Suspension is requested from the model directly,
        /// while retrieval only raises the audio event and EventRetrieveButtonClicked and leaves
        /// the work to their listeners.
        /// </summary>
        public void OnSuspendButtonClick()
        {
            if (!IsSuspended)
            {
                if (CanBeSuspended)
                {
                    Model.TrySuspend(null, true);
                    SuspendEventForAudio.Invoke();
                }
            }
            else
            {
                RetrieveEventForAudio.Invoke();
                EventRetrieveButtonClicked?.Invoke();
            }

            // A plain Set rather than Refresh, so stamp visibility and
            // EventIsRefreshedLawEstablished are updated to the new suspended state.
            Set(Model);
        }

        /// <summary>
        /// There is no duplicate check: selecting the same tribe twice adds it twice and raises
        /// SelectedTribes.Count, and DeselectTribe then removes only one occurrence.
        /// </summary>
        public void SelectTribe(PCCitizenTribe tribe)
        {
            SelectedTribes.Add(tribe);
        }

        public void DeselectTribe(PCCitizenTribe tribe)
        {
            SelectedTribes.Remove(tribe);
        }

        [SerializeField]
        UnityEvent EventRetrieveButtonClicked;



        [MVVMBiding]
        public PCLaw Law
        {
            // Each read while the law is in force draws a commenting tribe from the law's comment
            // manager and logs that tribe's comment as a warning; the getter returns Model in
            // every case.
            get
            {
                if (Model && Model.IsLawInForce)
                {
                    var commentatingTribe = Model.LawCommentManager.DrawCommentingTribe();

                    Debug.LogWarning($"Law Comment [{Model.GetId()}]: TribeId [{(commentatingTribe ? commentatingTribe.GetId() : "Tribe not found")}] - '{Model.LawCommentManager.GetCommentForTribe(commentatingTribe)}'");
                }

                return Model;
            }
        }

        public List<PCLaw> ParentLaws => Model.ParentLaws;

        [MVVMBiding]
        public Dictionary<PCCitizenSkill, int> SkillsNeeded => Model.SkillsNeeded;

        /// <summary>
        /// Yields null without a model; NeedsResources depends on this to report false instead of
        /// throwing.
        /// </summary>
        [MVVMBiding]
        public PCResourceSet ResourcesNeeded => Model == null ? null : Model.ResourcesNeeded;

        [MVVMBiding]
        public List<PCCitizenTribe> Tribes => CitizenManager.GetActiveTribesList();

        /// <summary>
        /// ToList hands bindings a new list holding the committed selection, so editing it does not
        /// change the model's collection.
        /// </summary>
        [MVVMBiding]
        public List<PCCitizenTribe> AlreadySelectedTribes => Model == false ? new List<PCCitizenTribe>() : Model.SelectedTribes.ToList();

        [MVVMBiding]
        public Sprite Icon => Model.Asset.GetIcon;

        string _NameTranslated;

        /// <summary>
        /// The translation is cached until ResetLocalizedProperties clears it; an empty translation
        /// is requested again on every read because IsNullOrEmpty treats it like a missing value.
        /// </summary>
        [MVVMBiding]
        public string NameTranslated => _NameTranslated.IsNullOrEmpty()
            ? _NameTranslated = NameKey.GetTranslationFromId()
            : _NameTranslated;

        [MVVMBiding]
        public string Name => Model.Asset.Data.Name;

        [MVVMBiding]
        public string NameKey => Model.Asset.Data.NameKey;

        [MVVMBiding]
        public string FluffDescription => Model.Asset.Data.DescriptionFluff;

        [MVVMBiding]
        public string FluffDescriptionKey => Model.Asset.Data.DescriptionFluffKey;

        /// <summary>
        /// Joins the translated names of the laws that exclude this one, with the counter used only
        /// to skip the separator before the first name; for example, two laws give "A, B", and none
        /// gives an empty string.
        /// </summary>
        string GetExcludedLawsNames()
        {
            var result = new StringBuilder();

            var entriesCounter = 0;
            foreach (var exludingLaw in Model.ExcludingLaws)
            {
                if (entriesCounter != 0)
                {
                    result.Append(", ");
                }

                result.Append(
                    exludingLaw.Asset.Data.NameKey.GetTranslationFromId()
                );
                entriesCounter++;
            }

            return result.ToString();
        }

        /// <summary>
        /// Turns the description text into typed entries. Each line containing a &lt;p&gt;,
        /// &lt;n&gt; or &lt;o&gt; marker starts an entry, and each following unmarked line joins
        /// the previous entry after a newline.
        /// </summary>
        [MVVMBiding]
        public List<PCEntryWithTypeModel> LawDescriptionEntries
        {
            get
            {
                var result = new List<PCEntryWithTypeModel>();
                var descriptionText = Model.GetDescription();
                var matchingPattern = new Regex("<[pno]>");
                var lines = descriptionText.Split(new string[] { "\n" }, StringSplitOptions.None);
                var entryLines = new List<string>();

                // Lines before the first marked line have no entry to join and are dropped. For
                // example, "Intro\n<p>More food\nfor all\n<n>Less wood" yields "<p>More food\nfor
                // all" and "<n>Less wood".
                foreach (var line in lines)
                {
                    if (matchingPattern.IsMatch(line))
                    {
                        entryLines.Add(line);
                    }
                    else
                    {
                        var entryLinesCount = entryLines.Count;
                        if (entryLinesCount < 1)
                        {
                            continue;
                        }

                        var sb = new StringBuilder();
                        sb.Append(entryLines[entryLinesCount - 1]).
                            Append("\n").Append(line);
                        entryLines[entryLinesCount - 1] = sb.ToString();
                    }
                }

                foreach (var entryLine in entryLines)
                {
                    var tmpEntryLineValue = entryLine;
                    // After the leading "<" is removed, the first character is the type letter and
                    // Substring(2) skips the letter and ">". For example, "<p>More food" becomes
                    // "p>More food", which is classified Positive with the text "More food".
                    if (entryLine.StartsWith("<"))
                    {
                        tmpEntryLineValue = entryLine.Substring(1);
                    }
                    var entry = new PCEntryWithTypeModel();
                    if (tmpEntryLineValue.Length > 2)
                    {
                        // Any other first character, such as a line where the marker is not at the
                        // start, falls to Neutral, and its first two characters are still cut off.
                        switch (tmpEntryLineValue[0])
                        {
                            case 'p':
                                entry.EntryTextType = PCEntryWithTypeModel.EntryType.Positive;
                                break;
                            case 'n':
                                entry.EntryTextType = PCEntryWithTypeModel.EntryType.Negative;
                                break;
                            case 'o':
                            default:
                                entry.EntryTextType = PCEntryWithTypeModel.EntryType.Neutral;
                                break;
                        }
                        entry.EntryTextContent = tmpEntryLineValue.Substring(2);
                    }
                    else
                    {
                        // Strings of two characters or fewer, such as a bare "p>", are kept whole
                        // as Neutral text.
                        entry.EntryTextType = PCEntryWithTypeModel.EntryType.Neutral;
                        entry.EntryTextContent = tmpEntryLineValue;
                    }

                    result.Add(entry);
                }

                return result;
            }
        }

        /// <summary>
        /// Turns each "- " in the translated technical description into a dot sprite plus an indent
        /// tag, then keeps only lines that begin with that sprite. For example, "Intro\n- +2 food"
        /// gives the sprite, the indent tag, "+2 food", a closing tag and a newline.
        /// </summary>
        [MVVMBiding]
        public string TechnicalDescriptionFormatted
        {
            get
            {
                string result = "";
                // Replace acts on every "- " in the text, including ones in the middle of a line,
                // not only bullets at the start of a line.
                string[] tmpLines = Model.Asset.Data.DescriptionTechnicalKey.GetTranslationFromId().Replace("- ", "<sprite name=\"IconDotOutline\"><indent=5%>").Split('\n');
                foreach (var line in tmpLines)
                {
                    if (line.StartsWith("<sprite name=\"IconDotOutline\">"))
                    {
                        // Inserting at the string's length simply appends the closing indent tag
                        // and a newline to the kept line.
                        string tmpLine = line.Insert(line.Length, "</indent>\n");

                        result += tmpLine;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Blend factor for CategoryColorDesaturated: 0 keeps the category color unchanged, and 1
        /// turns it fully grey.
        /// </summary>
        [SerializeField]
        [Range(0, 1)]
        float LawNodeIconDesaturationIntensity = 0.5f;

        [MVVMBiding]
        public string TechnicalDescriptionKey => Model.Asset.Data.DescriptionTechnicalKey;

        /// <summary>
        /// Shows the "new" marker only for a law the player has not seen yet that can currently be
        /// established.
        /// </summary>
        [MVVMBiding]
        public bool ShowNewItemNotification => (!Model.GetIsSeenByPlayer && Model.CanBeEstablished(out _));

        [MVVMBiding]
        public string CostText
        {
            get
            {
                // The cost is read through the Law property, so building this text also runs Law's
                // comment draw and logging while the law is in force.
                var values = new Dictionary<string, string>
                {
                    { "Value", Law.InfluenceCost.ToString() }
                };
                return LAW_Influence_Cost.GetTranslationFromId(values);
            }
        }

        [MVVMBiding]
        public bool IsLawNotAffordable => Model && !Model.IsSufficientInfluence() && !Established;

        [MVVMBiding]
        public Color CostTextColor
        {
            get
            {
                // The cost shows green by default and red only when it exceeds the player's
                // current influence; a cost equal to the influence stays green.
                var textColor = new Color(0.08235294f, 0.59607846f, 0.0f);
                if (Law.InfluenceCost > InfluenceManager.Influence)
                {
                    textColor = new Color(0.8f, 0.0f, 0.0f);
                }
                return textColor;
            }
        }

        [MVVMBiding]
        public bool ShowCostText => !Established;

        [MVVMBiding]
        public Color CategoryColor
        {
            get
            {
                // Category keys are looked up in upper case; when no category matches, TryGetValue
                // leaves category null and the near-white fallback is used.
                LawManager.Categories.TryGetValue(Model.Asset.Data.LawCategory.ToUpper(), out var category);
                var categoryColor = new Color(1f, 0.9882353f, 1f, 1f);
                if (category != null)
                {
                    categoryColor = category.Color;
                }

                return categoryColor;
            }
        }

        [MVVMBiding]
        public Color CategoryColorDesaturated
        {
            get
            {
                LawManager.Categories.TryGetValue(Model.Asset.Data.LawCategory.ToUpper(), out var category);

                var categoryColor = category == null ? new Color(1f, 0.9882353f, 1f, 1f) : category.Color;
                // The grey value uses luminance weights of 0.3, 0.59 and 0.11 and is then mixed
                // with the original color. For example, with red (1,0,0) and an intensity of 0.5,
                // grey is 0.15 and the result is (0.65, 0.15, 0.15), with the default alpha of 1.
                var grey = (categoryColor.r * 0.3f + categoryColor.g * 0.59f + categoryColor.b * 0.11f) * LawNodeIconDesaturationIntensity;
                return new Color(grey + categoryColor.r * (1 - LawNodeIconDesaturationIntensity), grey + categoryColor.g * (1 - LawNodeIconDesaturationIntensity), grey + categoryColor.b * (1 - LawNodeIconDesaturationIntensity));
            }
        }

        [MVVMBiding]
        public string InstantLawDurationString
        {
            get
            {
                // Non-instant laws have no duration text. Otherwise the plural day word is used
                // only above one remaining day, so 0 and 1 use the singular, and the key depends
                // on whether the law is established.
                if (!IsInstant)
                {
                    return "";
                }

                var lawDurationRemaining = LawDurationRemaining;
                var day = lawDurationRemaining > 1 ? TIMEMANAGEMENT_DayPlural.GetTranslationFromId() : TIMEMANAGEMENT_DaySingular.GetTranslationFromId();
                var values = new Dictionary<string, string>
                {
                    { "Day", day },
                    { "Duration", lawDurationRemaining.ToString() }
                };

                if (!Established)
                {
                    return LAW_Law_UnestablishedDurationText.GetTranslationFromId(values);
                }
                else
                {
                    return LAW_Law_EstablishedDurationText.GetTranslationFromId(values);
                }
            }
        }

        [MVVMBiding]
        public string ParentLawNotEstablishedString
        {
            get
            {
                // Chooses the "all precedent laws" message or the "one precedent law" message
                // according to the law's AllParentsRequired flag.
                var pattern = Model.AllParentsRequired
                    ? LAW_Law_Warning_YouNeedToEstablishPrecedentLaw
                    : LAW_Law_Warning_YouNeedToEstablishPrecedentLawSingle;

                return pattern.GetTranslationFromId();
            }
        }

        [MVVMBiding]
        public string ExcludingLawEstablishedString
        {
            get
            {
                // Uses the bool conversion of the excluding law, so this returns empty whenever no
                // established law blocks this one.
                if (!Model.GetEstablishedLawThatExcludesThisLaw)
                {
                    return "";
                }

                var values = new Dictionary<string, string>()
                {
                    {
                        "LawName",
                        Model.GetEstablishedLawThatExcludesThisLaw.Asset.Data.NameKey.GetTranslationFromId()
                    }
                };
                return LAW_Law_Warning_BlockedByLaw.GetTranslationFromId(values);
            }
        }

        /// <summary>
        /// Returns the localization key itself rather than translated text, choosing between the
        /// once-on-establishment and the daily wording.
        /// </summary>
        [MVVMBiding]
        public string ResourcesNeededStringKey => IsInstant
            ? LAW_Law_ResourcesConsumedOnEstablishment
            : LAW_Law_DailyConsumedResources;

        [MVVMBiding]
        public string SkillsNeededString
        {
            get
            {
                if (!NeedsSkills)
                {
                    return "";
                }

                // The check's pass or fail result is ignored here; whatever reason text the check
                // writes is returned.
                Model.IsSkillsNeededConditionPassed(out string reason);

                return reason;
            }
        }

        [MVVMBiding]
        public string MainActionString
        {
            // Picks the main button label. An unestablished law says establish. An established
            // per-tribe law says change when tribes are picked or the law is suspended, and says
            // suspend otherwise. An established whole law says retrieve when it is suspended or
            // cannot be suspended, and says suspend otherwise.
            get
            {
                if (!Established)
                {
                    return LAW_Law_EstablishLawButton.GetTranslationFromId();
                }
                else
                {
                    if (IsPerTribe)
                    {
                        if (SelectedTribes.Any() || IsSuspended)
                        {
                            return LAW_Law_ChangeLawButton.GetTranslationFromId();
                        }
                        else
                        {
                            return LAW_Law_SuspendLaw.GetTranslationFromId();
                        }
                    }
                    else
                    {
                        if (!Model.IsSuspendable || IsSuspended)
                        {
                            return LAW_Law_RetrieveLaw.GetTranslationFromId();
                        }
                        else
                        {
                            return LAW_Law_SuspendLaw.GetTranslationFromId();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects every reason the law cannot be established or changed into one bullet list,
        /// checking each condition in turn against the working tribe selection and the current
        /// resources.
        /// </summary>
        [MVVMBiding]
        public string EstablishingLockedReasonSummaryString
        {
            get
            {
                string summary = "";
                // The first reason uses "- " as is; AddNewLineIfFirstLine then prefixes a newline
                // once, so later reasons each begin on a new line, for example "- A" followed by a
                // newline and "- B".
                string pointer = "- ";
                bool firstLine = true;

                void AddNewLineIfFirstLine()
                {
                    if (firstLine)
                    {
                        pointer = Environment.NewLine + pointer;
                        firstLine = false;
                    }
                }

                // Each block below adds its own distinct key, so this single dictionary can supply
                // values to every localized message built in one read.
                var valuesDictionary = new Dictionary<string, string>();
                if (IsInstant && Established)
                {
                    summary += pointer + InstantLawDurationString;
                }

                if (ParentLawNotEstablished)
                {
                    summary += pointer + ParentLawNotEstablishedString;
                    AddNewLineIfFirstLine();
                }

                if (ExcludingLawEstablishedString != "")
                {
                    summary += pointer + ExcludingLawEstablishedString;
                    AddNewLineIfFirstLine();
                }

                // The cooldown text comes from the manager view model and applies only to
                // unestablished laws; when that reference is missing, a warning is logged instead.
                if (!Established)
                {
                    if (!LawManagerViewModel)
                    {
                        Debug.LogWarning($"{this} - LawManagerViewModel == null");
                    }
                    else if (LawManagerViewModel && LawManagerViewModel.IsLawCooldown)
                    {
                        summary += pointer + LawManagerViewModel.CooldownString;
                        AddNewLineIfFirstLine();
                    }
                }

                if (IsPerTribe && !Established && SelectedTribes.Count <= 0)
                {
                    summary += pointer + LAW_Law_Warning_ChooseAtLeastOneTribeForLaw.GetTranslationFromId();
                    AddNewLineIfFirstLine();
                }

                if (IsPerTribe && SelectedTribes.Count > Model.GetMaxTribesCountToSelect())
                {
                    valuesDictionary.Add("MaxTribesCount", Model.GetMaxTribesCountToSelect().ToString());
                    // A maximum of one or less uses the single-tribe phrase; larger maximums put
                    // the number into the plural phrase.
                    string tooManyTribesUnderLawPhrase = Model.GetMaxTribesCountToSelect() <= 1 ? LAW_Law_Warning_OneTribeCanBeUnderLaw.GetTranslationFromId() : LAW_Law_Warning_UpToCountOfTribesCanBeUnderLaw.GetTranslationFromId(valuesDictionary);
                    summary += pointer + tooManyTribesUnderLawPhrase;
                    if (firstLine)
                    {
                        pointer = Environment.NewLine + pointer;
                        firstLine = false;
                    }
                }

                if (IsPerTribe && SelectedTribes.Count < Model.MinTribesCountToSelect())
                {
                    summary += pointer + $"Choose at least {Model.MinTribesCountToSelect()} clans";
                    if (firstLine)
                    {
                        pointer = Environment.NewLine + pointer;
                        firstLine = false;
                    }
                }

                // An established per-tribe law whose non-empty selection holds no tribe outside
                // the committed set has nothing to change, so the player is asked to alter the
                // tribes.
                if (IsPerTribe && Established && !SelectedTribes.Except(Model.SelectedTribes).Any() && SelectedTribes.Any())
                {
                    summary += pointer + LAW_Law_Warning_ToChangeLaw_ChangeTheTribesUnderLaw.GetTranslationFromId();
                    AddNewLineIfFirstLine();
                }

                string tribeId = default;
                List<PCCitizenTribe> exceptingTribes = default;
                PCLaw excludedLaw = default;
                // When the check fails, it fills the ref values; the message names only the first
                // conflicting tribe and the law that excludes it.
                if (!Model.NoExcludedLawsAtOneTribe(ref tribeId, ref exceptingTribes, ref excludedLaw, SelectedTribes))
                {
                    valuesDictionary.Add("TribeName", exceptingTribes.First().GetName());
                    valuesDictionary.Add("OtherLawName", excludedLaw.Asset.Data.NameKey.GetTranslationFromId());
                    summary += pointer + LAW_Law_Warning_ExcludingLaw.GetTranslationFromId(valuesDictionary);
                    AddNewLineIfFirstLine();
                }

                if (IsPerTribe && Model.RetrieveCooldownOn)
                {
                    summary += pointer + LAW_Law_Warning_RetrieveCooldownIsOn.GetTranslationFromId();
                    AddNewLineIfFirstLine();
                }

                if (NeedsSkills && !Established && !Model.IsSkillsNeededConditionPassed(out string reason))
                {
                    summary += pointer + reason;
                    AddNewLineIfFirstLine();
                }

                if (NeedsResources && !Established)
                {
                    string insufficientNeededResources = "";
                    int insufficientResourcesCounter = 0;
                    // Lists every required resource whose stored amount is below the requirement,
                    // joined by commas. For example, needing 5 wood and 3 stone while holding 2
                    // wood and 10 stone lists only wood.
                    foreach (var item in ResourcesNeeded.ValueByResource)
                    {
                        var resourceAmount = ResourceManager.GetResourceAmount(item.Key.GetId());
                        if (resourceAmount < item.Value)
                        {
                            if (insufficientResourcesCounter > 0)
                            {
                                insufficientNeededResources += ", ";
                            }

                            insufficientNeededResources += item.Key.GetNameKey.GetTranslationFromId();
                            insufficientResourcesCounter++;
                        }
                    }

                    valuesDictionary.Add("Resources", insufficientNeededResources);
                    if (insufficientNeededResources != "")
                    {
                        summary += pointer + LAW_Law_Warning_NeedsMoreOfAResource.GetTranslationFromId(valuesDictionary);
                    }
                }

                // NeedsBuildings already requires a failing building condition, so the extra check
                // here repeats that test.
                if (NeedsBuildings && !Established && !Model.IsRequiredBuildingConditionPassed())
                {
                    summary += pointer + BuildingsNeededWarning;
                    AddNewLineIfFirstLine();
                }

                return summary;
            }
        }

        /// <summary>
        /// True only when the law lists required buildings and the building condition is currently
        /// failing.
        /// </summary>
        [MVVMBiding]
        public bool NeedsBuildings => Model != null && Model.Asset.Data.BuildingRequired.Any() && !Model.IsRequiredBuildingConditionPassed();

        [MVVMBiding]
        public string BuildingsNeededWarning
        {
            // Names each required building by looking up its id. Ids missing from the building
            // state are logged and skipped, and the separator is only added after a name has been
            // written. The singular or plural message is chosen by the number of configured ids,
            // not by how many names were found.
            get
            {
                var names = new StringBuilder();
                var valueDictionary = new Dictionary<string, string>();
                var elementCount = 0;
                var requiredBuildings = Model.Asset.Data.BuildingRequired;
                foreach (var buildingId in requiredBuildings)
                {
                    if (elementCount != 0)
                    {
                        names.Append(", ");
                    }

                    if (!BuildingManager.GetState().BuildingById.TryGetValue(buildingId, out var buildingInstance))
                    {
                        Debug.LogError($"There is no building with id: {buildingId}");
                        continue;
                    }
                    names.Append(buildingInstance.GetNameKey().GetTranslationFromId());
                    elementCount++;
                }

                valueDictionary["BuildingName"] = names.ToString();

                return requiredBuildings.Length <= 1
                    ? LAW_Law_Warning_BuildingNotBuilt.GetTranslationFromId(valueDictionary)
                    : LAW_Law_Warning_BuildingsNotBuilt.GetTranslationFromId(valueDictionary);
            }
        }

        [MVVMBiding]
        public string RetrieveHeader => IsSuspended
            ? LAW_Law_RetrieveLaw.GetTranslationFromId()
            : LAW_Law_SuspendLaw.GetTranslationFromId();

        [MVVMBiding]
        public string RetrieveLockedReasonSummaryString
        {
            // While the law is not suspended, this shows the establishing reasons. Once it is
            // suspended, it lists the model's retrieve blockers, one per line, and returns empty
            // text when retrieval is possible.
            get
            {
                if (!IsSuspended)
                {
                    return EstablishingLockedReasonSummaryString;
                }
                else
                {
                    string summary = "";
                    string pointer = "- ";
                    var lockingReasons = new List<string>();
                    var elementCounted = 0;

                    if (!Model.CanRetrieve(out lockingReasons))
                    {
                        foreach (string lockingReason in lockingReasons)
                        {
                            summary += (elementCounted > 0 ? "\n" : "") + pointer + lockingReason;
                            elementCounted++;
                        }
                    }

                    return summary;
                }
            }
        }

        [SerializeField]
        VM.VMEventVoid SuspendEventForAudio;



        [SerializeField]
        VM.VMEventVoid RetrieveEventForAudio;

        [MVVMBiding]
        public string DaysLeft => LawDurationRemaining + " " + QUESTSPANEL_QuestDays_Label.GetTranslationFromId();

        /// <summary>
        /// Remaining cycles of an instant law converted to int, which cuts off any fractional part;
        /// non-instant laws report 0.
        /// </summary>
        int LawDurationRemaining => IsInstant
            ? (int)((Model as PCLawInstant).CyclesLeftToRevoke)
            : 0;

        /// <summary>
        /// Unlike LawDurationRemaining, this returns the law's total CyclesToRevoke, and it returns
        /// 0 both for non-instant laws and for models that are not PCLawInstant.
        /// </summary>
        public float LawDurationInDaysFloat
        {
            get
            {
                if (!IsInstant)
                {
                    return 0f;
                }

                PCLawInstant lawAsInstant = Model as PCLawInstant;
                if (!lawAsInstant)
                {
                    return 0f;
                }

                return lawAsInstant.CyclesToRevoke;
            }
        }

        [MVVMBiding]
        public string SelectedTribesCountString => $"{LAW_SidePanel_SelectClans.GetTranslationFromId()} <sprite name=\"IconCitizens\" tint>{SelectedTribes.Count}/{Model.GetMaxTribesCountToSelect()}";

        [MVVMBiding]
        public string LawWindowTitleKey => LAW_LawWindowTitle;

        [MVVMBiding]
        public string SidePanelSkillsKey => LAW_SidePanel_Skills;

        /// <summary>
        /// Shows the cooldown only for an unestablished law when the manager refuses new laws and
        /// the establish cooldown is enabled in its state.
        /// </summary>
        [MVVMBiding]
        public bool ShowCooldown => !Established && !LawManager.CanEstablishNewLaw() && LawManager.GetState().IsEstablishLawCooldownEnabled;

        /// <summary>
        /// Inverts the revoke percentage, so 0.25 elapsed shows as 0.75; non-instant laws and
        /// models that are not PCLawInstant give 0.
        /// </summary>
        [MVVMBiding]
        public float InstantLawCooldown => IsInstant
            ? (Model as PCLawInstant) ? Mathf.Abs(1 - ((Model as PCLawInstant).PercentageToRevoke)) : 0 : 0;

        [MVVMBiding]
        public bool RetrieveCooldownOff => !Model.RetrieveCooldownOn;

        [MVVMBiding]
        public bool RetrieveCooldownOn => Model.RetrieveCooldownOn;

        /// <summary>
        /// The plural day word is used only when more than one day remains.
        /// </summary>
        string DayString => RetrieveCooldownTimer > 1
                    ? TIMEMANAGEMENT_DayPlural.GetTranslationFromId()
                    : TIMEMANAGEMENT_DaySingular.GetTranslationFromId();

        /// <summary>
        /// Converts remaining ticks to whole cycles, rounding up, with a float division so
        /// fractions are kept before the rounding; for example, 250 ticks at 100 ticks per cycle
        /// gives 3.
        /// </summary>
        int RetrieveCooldownTimer => Mathf.CeilToInt((float)Model.RetrieveCooldownTimer.TimeLeft / Defaults.Data.BaseTicksPerCycle);

        [MVVMBiding]
        public string RetrieveCooldownString
        {
            get
            {
                var summary = "";
                var valuesDictionary = new Dictionary<string, string>();

                if (Model.RetrieveCooldownOn)
                {
                    valuesDictionary.Add("Time", RetrieveCooldownTimer.ToString());
                    valuesDictionary.Add("Days", DayString);
                    summary += LAW_Law_RetrieveDisabledDuration.GetTranslationFromId(valuesDictionary);
                }

                return summary;
            }
        }

        [MVVMBiding]
        public bool SuspendRetrieveButtonInteractable
        {
            // The button is locked while the retrieve cooldown runs or while the stamp animation
            // is still playing. After that, a per-tribe law allows the button only when no tribes
            // are picked, and every other law allows it.
            get
            {
                if (RetrieveCooldownOn)
                {
                    return false;
                }

                if (!IsStampAnimationFinished && !StampAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                {
                    return false;
                }

                if (IsPerTribe)
                {
                    return !SelectedTribes.Any();
                }

                return true;
            }
        }

        [MVVMBiding]
        public bool Established => Model.Established == true;

        [MVVMBiding]
        public bool EstablishedAndInstant => Model.Established == true && Model.IsInstant == true;

        [MVVMBiding]
        public bool NotEstablished => !Model.Established;

        /// <summary>
        /// Tints the stamp a muted brown while the law is suspended and leaves it untinted
        /// otherwise.
        /// </summary>
        [MVVMBiding]
        public Color StampColorBasedOnSuspendedState => IsSuspended == true
                    ? new Color(0.63529414f, 0.45490196f, 0.42352942f, 1.0f)
                    : new Color(1f, 1f, 1f, 1.0f);

        [MVVMBiding]
        public bool ShowLawStateLabel => Established || IsSuspended;

        [MVVMBiding]
        public string LawStateString
        {
            // Suspended takes priority over established; a law that is neither suspended nor
            // established shows no label.
            get
            {
                if (IsSuspended)
                {
                    // A suspended law shows the suspended label.
                    return LAW_Law_State_Suspended.GetTranslationFromId();
                }

                if (Established == false)
                {
                    return "";
                }

                return LAW_Law_State_Established.GetTranslationFromId();
            }
        }

        [MVVMBiding]
        public bool IsEstablishSuspendButtonActive
        {
            // Per-tribe laws always show this button. Established whole laws show it only while
            // they can be suspended and are not already suspended, and unestablished laws always
            // show it.
            get
            {
                if (IsPerTribe)
                {
                    return true;
                }

                if (Model.Established)
                {
                    return Model.IsSuspendable && Model.IsSuspended == false;
                }

                return true;
            }
        }

        [MVVMBiding]
        public string CostValueString
        {
            get
            {
                // An established law is treated as costing 0, so it shows the free text; otherwise
                // the cost is drawn with the influence sprite, for example "
                // <size...><sprite...></size> 40".
                var cost = NotEstablished ? Law.InfluenceCost : 0;
                return cost <= 0 ? @" " + LAW_LawCostFree.GetTranslationFromId() : $@" <size=""35%""><sprite name=""IconInfluence""></size> {cost}";
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this is true for any unestablished law, or for
        /// a per-tribe law whose selection includes a tribe not already under it.
        /// </summary>
        [MVVMBiding]
        public bool IsEstablishChangeButtonActive => NotEstablished || IsPerTribe && SelectedTribes.Except(Model.SelectedTribes).Any() == true;

        [MVVMBiding]
        public bool IsSuspendButtonActive
        {
            get
            {
                // Only for established, suspendable laws. A per-tribe law additionally needs an
                // empty selection and must not already be suspended.
                return Established && Model.IsSuspendable && (!IsPerTribe || IsPerTribe && SelectedTribes.Any() == false && IsNotSuspended);
            }
        }

        [MVVMBiding]
        public bool CanEstablishOrSuspend => CanEstablish();

        /// <summary>
        /// True when the law has buildings that lead to its unlock or buildings it unlocks.
        /// </summary>
        [MVVMBiding]
        public bool AnuBuildingsUnlocked => !BuildingNeededForLaw.IsNullOrEmpty() || !BuildingUnlocks.IsNullOrEmpty();

        [MVVMBiding]
        public bool NoUnlockedBuildings => !AnuBuildingsUnlocked;

        [MVVMBiding]
        public string UnlockedBuildingPhrase
        {
            // Uses the buildings that lead to the unlock when there are any, and otherwise the
            // buildings the law unlocks, writing the same joined names under both placeholder
            // keys. Zero or one name selects the singular message.
            get
            {
                var names = new StringBuilder();
                var valueDictionary = new Dictionary<string, string>();
                var elementCount = 0;
                if (BuildingNeededForLaw.Any())
                {
                    foreach (var building in BuildingNeededForLaw)
                    {
                        if (elementCount != 0)
                        {
                            names.Append(", ");
                        }
                        names.Append(building.GetNameKey().GetTranslationFromId());
                        elementCount++;
                    }
                }
                else if (BuildingUnlocks.Any())
                {
                    foreach (var building in BuildingUnlocks)
                    {
                        if (elementCount != 0)
                        {
                            names.Append(", ");
                        }
                        names.Append(building.GetNameKey().GetTranslationFromId());
                        elementCount++;
                    }
                }
                valueDictionary["UnlockedBuildingName"] = names.ToString();
                valueDictionary["BuildingName"] = names.ToString();
                return elementCount <= 1
                    ? LAW_Law_BuildingNeededSingle.GetTranslationFromId(valueDictionary)
                    : LAW_Law_BuildingNeededPlural.GetTranslationFromId(valueDictionary);
            }
        }

        /// <summary>
        /// Prefers the first building that leads to the unlock and falls back to the first unlocked
        /// building's icon, or null when there is neither.
        /// </summary>
        [MVVMBiding]
        public Sprite UnlockedBuildingImage => BuildingNeededForLaw.IsNullOrEmpty()
            ? BuildingUnlocks?.FirstOrDefault()?.GetIcon()
            : BuildingNeededForLaw.First().GetIcon();

        [MVVMBiding]
        public Sprite CategoryBackground
        {
            get
            {
                LawManager.Categories.TryGetValue(Model.Asset.Data.LawCategory.ToUpper(), out var category);
                // Null when no category matches, which makes ShowCategoryBackground false.
                return category?.BackgroundImage;
            }
        }

        [MVVMBiding]
        public bool ShowCategoryBackground => CategoryBackground != null;

        /// <summary>
        /// Walks the trait and all of its children recursively, collecting every known building
        /// whose id appears before the operator in a condition description; Distinct removes
        /// repeats at each level of the walk.
        /// </summary>
        List<PCBuilding> CheckTraitConditionsForBuildingsNeeded(VMScriptableObject traitInstance)
        {
            List<PCBuilding> buildings = new List<PCBuilding>();

            var pcTrait = traitInstance as PCTraitInstance;
            if (pcTrait != null)
            {
                foreach (var condition in pcTrait.ConditionDescriptions)
                {
                    foreach (string unlockingBuilding in condition.ValuesBeforeOperator)
                    {
                        if (BuildingManager.TryGetBuilding(unlockingBuilding, out var building))
                        {
                            buildings.Add(building);
                        }
                    }
                }
            }

            foreach (var child in traitInstance.Children)
            {
                var subTraitBuildings = CheckTraitConditionsForBuildingsNeeded(child);
                if (!subTraitBuildings.IsNullOrEmpty())
                {
                    buildings.AddRange(subTraitBuildings);
                }
            }

            buildings = buildings.Distinct().ToList();

            return buildings;
        }

        /// <summary>
        /// Depth-first search that checks the trait itself before its children and returns the
        /// first building-content unlocker it finds, or null when there is none.
        /// </summary>
        PCTraitBuildingContentUnlocker CheckTraitForBuildingUnlocks(VMScriptableObject traitInstance)
        {
            var unlockerTrait = traitInstance as PCTraitBuildingContentUnlocker;

            if (unlockerTrait != null)
            {
                return unlockerTrait;
            }

            foreach (var child in traitInstance.Children)
            {
                var subTraitBuildingUnlocks = CheckTraitForBuildingUnlocks(child);
                if (subTraitBuildingUnlocks)
                {
                    return subTraitBuildingUnlocks;
                }
            }

            return null;
        }

        [MVVMBiding]
        public List<PCBuilding> BuildingUnlocks => Model.UnlockedBuildings;

        /// <summary>
        /// Returns all proper buildings that unlocks the law
        /// </summary>
        List<PCBuilding> BuildingNeededForLaw
        {
            // Returns an empty list when the law has no unlocking trait, so callers can use Any
            // and First without a null check.
            get
            {
                List<PCBuilding> buildings = new List<PCBuilding>();

                if (!(bool)Model.UnlockedTrait)
                {
                    return buildings;
                }

                buildings = CheckTraitConditionsForBuildingsNeeded(Model.UnlockedTrait);
                return buildings;
            }
        }

        /// <summary>
        /// Only the first unlocked building decides whether the unlock counts as social.
        /// </summary>
        [MVVMBiding]
        public bool IsUnlockSocialBuilding => !BuildingUnlocks.IsNullOrEmpty() && BuildingUnlocks.FirstOrDefault().Asset.Data.SocialBuilding;

        /// <summary>
        /// Final gate for the main action. The model's own checks must pass, the global establish
        /// cooldown must not be showing, and for per-tribe laws the model must accept the selected
        /// tribes.
        /// </summary>
        bool CanEstablish()
        {
            string reason = "";

            // A per-tribe law that is not yet established goes through the model's check with the
            // selection. An established per-tribe law needs at least one new tribe and no retrieve
            // cooldown. Any other law uses the model's plain check. Only a non-empty reason is
            // logged.
            if (!(IsPerTribe
                ? ((!Established && Model.CanBeEstablished(out reason, SelectedTribes))
                    || (Established && SelectedTribes.Except(Model.SelectedTribes).Any() && RetrieveCooldownOff))
                : Model.CanBeEstablished(out reason)))
            {
                if (reason != "")
                {
                    Debug.LogWarning($"PCLaw.TryToEstablish: law [{Model.GetId()}] cannot be established because [{reason}])");
                }

                return false;
            }

            if (ShowCooldown)
            {
                Debug.LogWarning($"PCLaw.TryToEstablish: law [{Model.GetId()}] cannot be established because show cooldown)");
                return false;
            }

            if (IsPerTribe && !Model.CanSelectTribes(SelectedTribes))
            {
                return false;
            }

            return true;
        }

        [MVVMBiding]
        public bool CanBeSuspended => Model.CanSuspend(out _);

        [MVVMBiding]
        public bool IsSuspended => Model != null && Model.IsSuspended == true;

        [MVVMBiding]
        public bool IsNotSuspended => Model != null && Model.IsSuspended == false;

        /// <summary>
        /// Per-tribe laws never count as retrievable here, even while they are suspended.
        /// </summary>
        [MVVMBiding]
        public bool IsRetrieveable => Model && !IsPerTribe && Model.IsSuspended;

        [MVVMBiding]
        public bool IsInstant => Model != null && Model.IsInstant;

        [MVVMBiding]
        public bool ExcludingLawEstablished => !Model.LawExclusionConditionPassed;

        /// <summary>
        /// Suppressed when an excluding law is established, so the summary shows the exclusion
        /// message rather than the parent-law message.
        /// </summary>
        [MVVMBiding]
        public bool ParentLawNotEstablished => !Model.Established && !ExcludingLawEstablished && !Model.ParentLawEstablishedConditionPassed;

        [MVVMBiding]
        public bool SkillsNeededConditionNotPassed => !Model.IsSkillsNeededConditionPassed(out _);

        [MVVMBiding]
        public bool NeedsResources => ResourcesNeeded != null && ResourcesNeeded.ValueByResource.Any();

        [MVVMBiding]
        public bool NeedsSkills => Model != null && Model.SkillsNeeded.Any();

        [MVVMBiding]
        public bool IsPerTribe => Model != null && Model.IsPerTribe;

        /// <summary>
        /// Resets per-law state so the next Set reseeds and resubscribes, then sets and immediately
        /// clears InterruptAnimation on every assigned animator.
        /// </summary>
        void OnDisable()
        {
            WasSet = false;
            SelectedTribes.Clear();
            if (Model)
            {
                Model.EventNonSerializedLawSeenStateChanged -= Refresh;
            }
            if (SignatureAnimator != null)
            {
                SignatureAnimator.SetBool("InterruptAnimation", true);
                SignatureAnimator.SetBool("InterruptAnimation", false);
            }
            if (StainAnimator != null)
            {
                StainAnimator.SetBool("InterruptAnimation", true);
                StainAnimator.SetBool("InterruptAnimation", false);
            }
            if (StampAnimator != null)
            {
                StampAnimator.SetBool("InterruptAnimation", true);
                StampAnimator.SetBool("InterruptAnimation", false);
            }
            if (EstablishedBGAnimator != null)
            {
                EstablishedBGAnimator.SetBool("InterruptAnimation", true);
                EstablishedBGAnimator.SetBool("InterruptAnimation", false);
            }
        }

        /// <summary>
        /// Needs all seven references and does nothing if any one is missing. It shows the
        /// signature and the stain, plays their animations, and swaps the available background for
        /// the established one; the stamp animator is checked but not played here.
        /// </summary>
        public void PlayAnimations()
        {
            if (EstablishedSignatureStamp == null ||
                SignatureAnimator == null ||
                Stain == null ||
                StainAnimator == null ||
                StampAnimator == null ||
                EstablishedBGAnimator == null ||
                AvailableBG == null)
                return;

            EstablishedSignatureStamp.SetActive(true);
            Stain.SetActive(true);
            SignatureAnimator.Play("LawPurchaseAnimation");
            StainAnimator.Play("LawStainAnimation");
            AvailableBG.SetActive(false);
            EstablishedBGAnimator.gameObject.SetActive(true);
            EstablishedBGAnimator.Play("LawWaxAnimation");
        }


        /// <summary>
        /// Removes the localization handler that OnEnable registered.
        /// </summary>
        void OnDestroy()
        {
            I2.Loc.LocalizationManager.OnLocalizeEvent -= ResetLocalizedProperties;
        }
    }
}
