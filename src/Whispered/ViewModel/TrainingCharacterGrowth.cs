/*
 * Computes stat gains from a training name, a set count and reps per set, and exposes each gain as
 * a reactive property. The single instance watches the name, set and rep properties, and any
 * change runs CalcrateGrouth, which dispatches on the name to one method per training. Each method
 * sets its base rates and writes all four gains: (int)(base * Set * Rep) for the stats it raises
 * and 0 for the rest. Reset zeroes every input, gain and base.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Whispered.ViewModel
{
    /// <summary>
    /// トレーニングによるキャラクターのステータス上昇量を管理するシングルトン
    /// トレーニング中に呼び、トレーニングモードを渡せば
    /// 各種ステータスの上昇量が計算される
    /// </summary>
    public class TrainingCharacterGrowth 
    {
        /// <summary>
        /// Created once by this initializer; the private constructor prevents any other instance.
        /// </summary>
        public static TrainingCharacterGrowth Instance { get; } = new TrainingCharacterGrowth();

        public string TrainingName{
            get => ReactiveTrainingName.Value;
            set => ReactiveTrainingName.Value = value;
        }
        public int Set{ 
            get => ReactiveSet.Value;
            set => ReactiveSet.Value = value;
        } 
        public int Rep{ 
            get => ReactiveRep.Value;
            set => ReactiveRep.Value = value;
        }

        public ReactiveProperty<string> ReactiveTrainingName { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<int> ReactiveSet { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveRep { get; } = new ReactiveProperty<int>();

        public int AtkGrowth{ 
            get => ReactiveAtkGrowth.Value;
            private set => ReactiveAtkGrowth.Value = value;
        }
        public ReactiveProperty<int> ReactiveAtkGrowth { get; } = new ReactiveProperty<int>();
        /// <summary>
        /// The base rates are public and overwritten by each calculation. A training method sets
        /// only the rates it uses, so the others keep values from an earlier training.
        /// </summary>
        public float AtkBase = 0f;

        public int HPGrowth{ 
            get => ReactiveHPGrowth.Value;
            private set => ReactiveHPGrowth.Value = value;
        }
        public ReactiveProperty<int> ReactiveHPGrowth { get; } = new ReactiveProperty<int>();
        public float HPBase = 0f;

        public int DefenceGrowth{ 
            get => ReactiveDefenceGrowth.Value;
            private set => ReactiveDefenceGrowth.Value = value;
        }
        public ReactiveProperty<int> ReactiveDefenceGrowth { get; } = new ReactiveProperty<int>();
        public float DefenceBase = 0f;
        public int AgilityGrowth{ 
            get => ReactiveAgilityGrowth.Value;
            private set => ReactiveAgilityGrowth.Value = value;
        }
        public ReactiveProperty<int> ReactiveAgilityGrowth { get; } = new ReactiveProperty<int>();
        public float AgilityBase = 0f;
        private List<System.IDisposable> Disposer { get; } = new List<System.IDisposable>();

        /// <summary>
        /// Reset fills the inputs and gains with their starting values before any watcher is
        /// attached.
        /// </summary>
        private TrainingCharacterGrowth() {
            Reset();
            Disposer.Add(
                ReactiveTrainingName.ObserveEveryValueChanged(a => a.Value).Subscribe(CalcrateGrouth)
            );
            // The cast to object makes the int stream match CalcrateGrouth's object parameter, so
            // one handler serves all three properties.
            Disposer.Add(
                ReactiveSet.ObserveEveryValueChanged(a => (object)a.Value).Subscribe(CalcrateGrouth)
            );
            Disposer.Add(
                ReactiveRep.ObserveEveryValueChanged(a => (object)a.Value).Subscribe(CalcrateGrouth)
            );        
        }
        /// <summary>
        /// Ignores its argument and reads the current TrainingName, Set and Rep, so whichever
        /// property changed, the result uses all three. A name outside these cases, including the
        /// empty name after Reset, leaves the gains unchanged.
        /// </summary>
        private void CalcrateGrouth(object value){
            switch(TrainingName){
                case "PushUp":
                    SetGrowthOnPushUp();
                    break;
                case "Squat":
                    SetGrowthOnSquat();
                    break;
                case "Rang":
                    SetGrowthOnRang();
                    break;   
                case "BackExtension":
                    SetGrowthOnBackExtension();
                    break;    
                case "FrontBridge":
                    SetGrowthOnFrontBridge();
                    break;     
                case "SitUp":
                    SetGrowthOnSitUp();
                    break;       
                case "ReversePlanck":
                    SetGrowthOnReversePlanck();  
                    break;     
                case "SideElbowBridge":
                    SetGrowthOnSideElbowBridge();   
                    break;                               
            }
        }
        /// <summary>
        /// Example: Set 3 and Rep 20 give 0.2 * 60 = 12 attack and 0.1 * 60 = 6 HP. The cast
        /// truncates, so Set 1 and Rep 4 give 0.8 and 0.4, and both become 0.
        /// </summary>
        private void SetGrowthOnPushUp(){
            AtkBase = 0.2f;
            HPBase = 0.1f;
            AtkGrowth = (int)(AtkBase * Set * Rep);
            HPGrowth = (int)(HPBase * Set * Rep);
            DefenceGrowth = 0;
            AgilityGrowth = 0;
        }
        private void SetGrowthOnSquat(){
            AgilityBase = 0.2f;
            HPBase = 0.1f;
            AtkGrowth = 0;
            HPGrowth = (int)(HPBase * Set * Rep);
            DefenceGrowth = 0;
            AgilityGrowth = (int)(AgilityBase * Set * Rep);
        }
        /// <summary>
        /// Same shape as Squat with the rates swapped: 0.2 for HP and 0.1 for agility per rep.
        /// </summary>
        private void SetGrowthOnRang(){
            AgilityBase = 0.1f;
            HPBase = 0.2f;
            AtkGrowth = 0;
            HPGrowth = (int)(HPBase * Set * Rep);
            DefenceGrowth = 0;
            AgilityGrowth = (int)(AgilityBase * Set * Rep);
        }   
        private void SetGrowthOnBackExtension(){
            DefenceBase = 0.2f;
            HPBase = 0.1f;
            AtkGrowth = 0;
            DefenceGrowth = (int)(DefenceBase * Set * Rep);
            HPGrowth = (int)(HPBase * Set * Rep);
            AgilityGrowth = 0;
        }    
        /// <summary>
        /// A lower defence rate than BackExtension and SitUp: 3 sets of 20 give 6 defence and 6 HP.
        /// </summary>
        private void SetGrowthOnFrontBridge(){
            DefenceBase = 0.1f;
            HPBase = 0.1f;
            AtkGrowth = 0;
            DefenceGrowth = (int)(DefenceBase * Set * Rep);
            HPGrowth = (int)(HPBase * Set * Rep);
            AgilityGrowth = 0;
        }     
        private void SetGrowthOnSitUp(){
            DefenceBase = 0.2f;
            HPBase = 0.1f;
            AtkGrowth = 0;
            DefenceGrowth = (int)(DefenceBase * Set * Rep);
            HPGrowth = (int)(HPBase * Set * Rep);
            AgilityGrowth = 0;
        }       
        /// <summary>
        /// Raises HP only and sets no other base, so AtkBase, DefenceBase and AgilityBase keep
        /// their earlier values.
        /// </summary>
        private void SetGrowthOnReversePlanck(){
            HPBase = 0.2f;
            AtkGrowth = 0;
            DefenceGrowth = 0;
            HPGrowth = (int)(HPBase * Set * Rep);
            AgilityGrowth = 0;
        }       
        private void SetGrowthOnSideElbowBridge(){
            DefenceBase = 0.1f;
            HPBase = 0.1f;
            AtkGrowth = 0;
            DefenceGrowth = (int)(DefenceBase * Set * Rep);
            HPGrowth = (int)(HPBase * Set * Rep);
            AgilityGrowth = 0;
        }                          

        /// <summary>
        /// Setting TrainingName to empty and Set and Rep to 0 also changes the watched values. An
        /// empty name matches no case, so the zeroed gains are not overwritten.
        /// </summary>
        public void Reset() {
            TrainingName = "";    
            Set =  0;
            Rep =  0;
            AtkGrowth =  0;
            DefenceGrowth =  0;
            HPGrowth =  0;
            AgilityGrowth =  0;
            AtkBase =  0f;
            DefenceBase =  0f;
            HPBase =  0f;
            AgilityBase =  0f;            
        }
        /// <summary>
        /// Disposes the three watchers when the instance is finalized.
        /// </summary>
        ~TrainingCharacterGrowth() {
            Disposer.ForEach(a => a.Dispose());
        }
    }
}
