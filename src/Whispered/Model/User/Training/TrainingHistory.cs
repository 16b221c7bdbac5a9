/*
 * Records training results for one exercise, newest first, in a file named after the given name
 * plus "History". Loading reaches SetDatasFromFile through the Set{Name}FromFile convention, which
 * rebuilds each TrainingData from its JSON object. Adding a result inserts it, trims the list and
 * saves immediately.
 */
using System.Collections.Generic;
using SimpleJSON;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Whispered.Model.User.Training
{
    public class TrainingHistory : AbstractModel
    {
        string Filename;
        [SerializeField]
        public List<TrainingData> Datas { get; private set; } = new List<TrainingData>();

        public TrainingHistory(string filename)
        {
            this.Filename = filename + "History";
            Load(Filename);
        }
        /// <summary>
        /// Appends to Datas, which is still empty when called from the constructor's Load.
        /// </summary>
        public void SetDatasFromFile(JSONNode node)
        {
            foreach (JSONNode child in node.Children)
            {
                Datas.Add(new TrainingData(child));
            }
        }
        public void AddTrainingData(int set, int rep)
        {
            Datas.Insert(0, new TrainingData(set, rep));
            // Trims from the end, dropping the oldest entries. With 10 stored, adding one gives
            // 11, and the last is removed to return to 10.
            while (Datas.Count > 10)
            {
                Datas.RemoveAt(Datas.Count - 1);
            }
            Save();
        }
        public void Save()
        {
            SaveForFile(Filename);
        }

        public class TrainingData : AbstractModel
        {
            [SerializeField]
            public long Date { get; private set; }
            [SerializeField]
            public int Set { get; private set; }

            [SerializeField]
            public int Rep { get; private set; }

            public TrainingData(JSONNode node)
            {
                Load(node);
            }

            public TrainingData(int set, int rep)
            {
                // The timestamp comes from DateTime.Now through TimeConverter.ToUnixTime.
                Date = Pelraro.TimeConverter.ToUnixTime(System.DateTime.Now);
                this.Set = set;
                this.Rep = rep;
            }
        }
    }
}
