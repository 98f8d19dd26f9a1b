/*
 * Binds one citizen skill, held in SkillData as a skill asset plus an optional instance, to UI:
 * localized name, level, description, and the activated traits that cap or modify this skill for
 * the tribe owning the instance. The owning tribe is looked up among active tribes on every
 * access, so the trait lists reflect current ownership each time they are read.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using VM.MVVM;
using Zenject;

namespace PC
{
    [MVVMBiding]
    public class PCCitizenSkillViewModel : MVVMGenericDefaultViewModel<PCCitizenSkillViewModel.SkillData>
    {
        [Inject] 
        Traits.PCTraitsManager TraitsManager;
        [Inject] 
        Citizens.PCCitizenManager CitizenManager;
        
        [MVVMBiding]
        [UnityEngine.SerializeField]
        public Citizens.PCCitizenSkill Skill => Model?.Skill;
        
        [MVVMBiding]
        public string  SkillName => Skill ? Skill.Asset.GetLocalizedName() : "";

        [MVVMBiding]
        public string SkillNameWithLevel
        {
            get
            {
                // Fills the localized pattern with the name and the level string, for example a
                // level-3 skill passing "3".
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "SkillName", SkillName },
                    { "SkillLevel", SkillLevelString }
                };
                return LocalizationStaticKeys.CITIZEN_SkillNameWithLevel.GetTranslationFromId(parameters);
            }
        }

        /// <summary>
        /// Reports "0" when there is no model or no instance, so a skill shown without an instance
        /// reads as level zero.
        /// </summary>
        public string SkillLevelString => Model == null || !Model.SkillInstance ? "0" : Model.SkillInstance.GetLevel().ToString();

        [MVVMBiding]
        public string  SkillDescription => Skill ? Skill.Asset.GetLocalizedDescription() : "";

        [MVVMBiding]
        public string  SkillOwner => LocalizationStaticKeys.CITIZEN_TribeSkill.GetTranslationFromId();

        [MVVMBiding]
        public List<Traits.PCTraitInstance>  ModifySkillValueTraits
        {
            get
            {
                // Null rather than an empty list is returned when there is no skill or no traits
                // of this type; Traits treats both cases alike.
                if (!Skill)
                {
                    return null;
                }

                var traits = TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifySkillValue);
                if (traits == null)
                {
                    return null;
                }

                // A trait is kept only if it targets this skill's ID, has the modify-skill
                // subtype, and lists the owning tribe among its affected tribes; the Tribe lookup
                // runs again for each candidate trait.
                var modifySkillTraits = traits.Where(t =>
                {
                    if (t.TargetIDs.Contains(Skill.GetId()))
                    {
                        Traits.PCTraitInstanceModifySkillValue modifySkillTrait = t as Traits.PCTraitInstanceModifySkillValue;
                        if (modifySkillTrait != null)
                        {
                            return modifySkillTrait.AffectedTribes.Contains(this.Tribe);
                        }
                    }
                    return false;
                });

                return modifySkillTraits.ToList();
            }
        }
        
        [MVVMBiding]
        public List<Traits.PCTraitInstance>  SkillCapTraits
        {
            get
            {
                if (!Skill)
                {
                    return null;
                }

                // Same filter as ModifySkillValueTraits, applied to cap-skill traits and their
                // subtype.
                var traits = TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.CapSkill);
                if (traits == null)
                {
                    return null;
                }

                var skillCapTraits = traits.Where(t =>
                {
                    if (t.TargetIDs.Contains(Skill.GetId()))
                    {
                        Traits.PCTraitInstanceCapSkill skillCapTrait = t as Traits.PCTraitInstanceCapSkill;
                        if (skillCapTrait != null)
                        {
                            return skillCapTrait.AffectedTribes.Contains(this.Tribe);
                        }
                    }
                    return false;
                });

                return skillCapTraits.ToList();
            }
        }

        [MVVMBiding]
        public List<Traits.PCTraitInstance> Traits
        {
            get
            {
                // Caps are listed before modifiers; the result is always a list, empty when
                // neither source returns anything.
                List<Traits.PCTraitInstance> finalTraits = new List<Traits.PCTraitInstance>();

                List<Traits.PCTraitInstance> skillCap = SkillCapTraits;
                List<Traits.PCTraitInstance> capSkillModifier = ModifySkillValueTraits;
                
                if(skillCap!=null)
                    finalTraits.AddRange(skillCap);
                if(capSkillModifier!=null)
                    finalTraits.AddRange(capSkillModifier);


                return finalTraits;
            }
        }

        /// <summary>
        /// The first active tribe whose skills contain this instance, or null when no active tribe
        /// holds it.
        /// </summary>
        private Citizens.PCCitizenTribe Tribe => CitizenManager.GetActiveTribes().FirstOrDefault(tribe => tribe.TribeSkills.HasSkillInstance(Model.SkillInstance));

        /// <summary>
        /// Pairs a skill asset with an optional instance; without an instance the level reads "0".
        /// </summary>
        public class SkillData
        {
            public Citizens.PCCitizenSkill Skill;
            public Citizens.PCCitizenSkillInstance SkillInstance;

            public SkillData(Citizens.PCCitizenSkill skill, Citizens.PCCitizenSkillInstance skillInstance = null)
            {
                Skill = skill;
                SkillInstance = skillInstance;
            }
        }
    }
}
