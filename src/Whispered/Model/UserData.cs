/*
 * A player profile model that keeps its stats in UniRx reactive properties and persists them
 * through the base class's file helpers under Constants.USER_DATA_FILE. Constructing it loads the
 * saved file when one exists. Grow applies pending training growth, caps the stats, resets the
 * growth and saves. Each plain property reads and writes its matching reactive property, so UI
 * bound to the reactive ones sees every change made through either.
 */
using UnityEngine;
using UniRx;
using Pelraro.File;
using Whispered;

namespace Whispered.Model {
    public class UserData : AbstractModel, IModel {
        static UserData() {
            // Sets the shared file path; the constructor and Save name their file themselves.
            FilePath = Constants.USER_DATA_FILE;
        }

        public UserData() {
            if(FileManager.Exists(Constants.USER_DATA_FILE)) {
                // Without a saved file, the stats keep their reactive defaults: a null name and
                // zeros.
                Load(Constants.USER_DATA_FILE);
            }
        }

        public void Save() {
            SaveForFile(Constants.USER_DATA_FILE);
        }
        
        public void Grow(){
            // Only an upper cap is applied: Attack 9990 with growth 20 gives 10010, which is
            // stored as 9999; a negative growth is not clamped.
            Attack += ViewModel.TrainingCharacterGrowth.Instance.AtkGrowth;
            if(Attack > 9999){
                Attack = 9999;
            }

            Defence += ViewModel.TrainingCharacterGrowth.Instance.DefenceGrowth;
            if(Defence > 9999){
                Defence = 9999;
            }

            // HP and Agility cap at 99999, ten times the Attack and Defence cap.
            HP += ViewModel.TrainingCharacterGrowth.Instance.HPGrowth;
            if(HP > 99999){
                HP = 99999;
            }

            Agility += ViewModel.TrainingCharacterGrowth.Instance.AgilityGrowth;
            if(Agility > 99999){
                Agility = 99999;
            }

            // Reset runs only after all four growth values have been read, because it acts on the
            // same shared instance they come from.
            ViewModel.TrainingCharacterGrowth.Instance.Reset();

            Save();
        }

        [SerializeField]
        public string Name {
            get { return ReactiveName.Value; }
            // Setting an equal value raises no change notification, because ReactiveProperty skips
            // values equal to the current one.
            set { ReactiveName.Value = value; }
        }
        [SerializeField]
        public int Attack { 
            get { return ReactiveAttack.Value; }
            set { ReactiveAttack.Value = value; }
        }
        [SerializeField]
        public int HP { 
            get { return ReactiveHP.Value; }
            set { ReactiveHP.Value = value; } 
        }
        [SerializeField]
        public int Defence { 
            get { return ReactiveDefence.Value; }
            set { ReactiveDefence.Value = value; } 
        }
        [SerializeField]
        public int Agility { 
            get { return ReactiveAgility.Value; }
            set { ReactiveAgility.Value = value; } 
        }
        [SerializeField]
        public int CharacterType { 
            get { return ReactiveCharacterType.Value; }
            set { ReactiveCharacterType.Value = value; } 
        }
        [SerializeField]
        public int VoiceType { 
            get { return ReactiveVoiceType.Value; }
            set { ReactiveVoiceType.Value = value; } 
        }
        [SerializeField]
        public int GenderIdentity { 
            // GenderIdentity is backed by ReactiveGender, so subscribe to that for its changes.
            get { return ReactiveGender.Value; }
            set { ReactiveGender.Value = value; }
        }

        /// <summary>
        /// Getter-only and created with the object, so subscribers can bind once and never see the
        /// instance replaced.
        /// </summary>
        public ReactiveProperty<string> ReactiveName {
            get;
        } = new ReactiveProperty<string>();
        public ReactiveProperty<int> ReactiveAttack {
            get;
        } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveHP {
            get;
        } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveDefence {
            get;
        } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveAgility {
            get;
        } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveCharacterType {
            get;
        } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveVoiceType {
            get;
        } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveGender {
            get;
        } = new ReactiveProperty<int>();
    }
}
