/*
 * Gives model classes a reflection-driven JSON persistence layer: public properties and fields
 * tagged with SerializeField are written to and read from a named file through FileManager. Saving
 * runs SaveForFile, then Serialize, then SerializeJSONNode, which turns each tagged property into
 * a JSON node through PropertyToJSON. Loading reads the file text and parses it. For each tagged
 * member found in the JSON, it either calls a public method named Set{Member}FromFile with that
 * member's node or, if there is none, converts the node by the member's declared type in
 * SetPropertyDefault or SetFieldDefault. A missing file or empty text leaves every member at its
 * initializer value.
 */
using UnityEngine;
using SimpleJSON;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using UniRx;
using Whispered.Model.User.Player;
using Whispered.Model.User.Training;
using Cysharp.Threading.Tasks;
using Pelraro.File;

namespace Whispered.Model
{
    /// <summary>
    /// The settings classes and TrainingHistory call Load from their constructors. Their property
    /// initializers run before the constructor body, so those initial values act as defaults for
    /// any key the file lacks.
    /// </summary>
    [System.Serializable]
    public abstract class AbstractModel : IModel
    {
        /// <summary>
        /// Awaits the resource loader for a TextAsset and returns its text. Unlike LoadFromFile, a
        /// failure here is logged and then rethrown, so the awaiting caller sees the exception
        /// instead of an empty string.
        /// </summary>
        protected async static System.Threading.Tasks.Task<string> LoadFromTextAsset(string filename)
        {
            try
            {
                TextAsset textAsset = await Pelraro.Resource.ResourceLoader.Load<TextAsset>(filename);
                return textAsset.text;
            }
            catch (System.Exception e)
            {
                Debug.Log(string.Format("File load error. filename = {0}, error message = {1} \n {2}",
                    filename, e.Message, e.StackTrace));

                throw e;
            }
        }

        /// <summary>
        /// There is one static slot on AbstractModel, not one per subclass. A subclass that assigns
        /// it, as CharacterStatus does in its static constructor, changes the path used by every
        /// parameterless Load and SaveForFile call.
        /// </summary>
        protected static string FilePath { get; set; } = "";
        protected static string LoadFromFile()
        {
            return LoadFromFile(FilePath);
        }
        /// <summary>
        /// Returns the file's text, or an empty string if FileManager throws. The error is only
        /// logged, and Load(string) treats the empty result as a reason to keep defaults.
        /// </summary>
        protected static string LoadFromFile(string filename)
        {
            try
            {
                return FileManager.Load(new Pelraro.File.FilePath(filename));
            }
            catch (System.Exception e)
            {
                Debug.Log(string.Format("File load error. filename = {0}, error message = {1} \n {2}",
                    filename, e.Message, e.StackTrace));
            }

            return "";
        }
        /// <summary>
        /// Saves to the shared static FilePath, so it depends on whichever subclass last assigned
        /// it.
        /// </summary>
        protected virtual void SaveForFile()
        {
            SaveForFile(FilePath);
        }
        /// <summary>
        /// Writes the Serialize output under the given name. Exceptions from serialization or from
        /// the write are logged and swallowed, so callers such as Save get no signal that nothing
        /// was stored.
        /// </summary>
        protected virtual void SaveForFile(string filename)
        {
            try
            {
                FileManager.Save(filename, Serialize(), FileManager.BackupScope.NoAction);
            }
            catch (System.Exception e)
            {
                Debug.Log(string.Format("File save error. filename = {0}, error message = {1} \n {2}",
                    filename, e.Message, e.StackTrace));
            }
        }
        /// <summary>
        /// Produces the text that goes to disk. Subclasses can override either this or
        /// SerializeJSONNode to change the format.
        /// </summary>
        protected virtual string Serialize()
        {
            return SerializeJSONNode().ToString();
        }
        /// <summary>
        /// Builds one JSON object with a key per SerializeField property, named exactly as the
        /// property, which is the key SetProperties looks up on load. Only properties are visited
        /// here. For ReversePlanckSetting this yields the keys Interval, Set, Rep and
        /// DetectionMethod.
        /// </summary>
        protected virtual JSONNode SerializeJSONNode()
        {
            IEnumerable<PropertyInfo> properties = GetSerializableProperties();

            JSONObject json = new JSONObject();

            foreach (PropertyInfo property in properties)
            {
                json.Add(property.Name, PropertyToJSON(property));
            }

            return json;
        }

        /// <summary>
        /// Chooses the encoding by the property's current value and declared type, checked in this
        /// order: null, nested AbstractModel, list of TrainingData, any array, then everything else
        /// as text.
        /// </summary>
        protected virtual JSONNode PropertyToJSON(PropertyInfo property)
        {
            System.Type propType = property.PropertyType;

            // A null value is written as JSON null, which Load skips.
            if (property.GetValue(this) == null) return JSONNull.CreateOrGet();

            // Only types that derive from AbstractModel match here.
            if (propType.IsSubclassOf(typeof(AbstractModel)))
            {
                // The nested model is serialized to its own JSON text and stored as a single JSON
                // string, not as a nested object.
                AbstractModel model = (AbstractModel)property.GetValue(this);
                string modelJson = model.Serialize();
                return new JSONString(modelJson);

            }
            else if (propType == typeof(List<TrainingHistory.TrainingData>))
            {
                // Each entry becomes a JSON object from its own SerializeJSONNode, for example
                // {"Set":"3","Rep":"20",...}. TrainingHistory.SetDatasFromFile turns these objects
                // back into entries.
                JSONArray jsonArray = new JSONArray();
                List<TrainingHistory.TrainingData> trainingDataList
                    = (List<TrainingHistory.TrainingData>)property.GetValue(this);
                foreach (TrainingHistory.TrainingData data in trainingDataList)
                {
                    JSONNode dataNode = data.SerializeJSONNode();
                    jsonArray.Add(dataNode);
                }
                return jsonArray;

            }
            else if (property.GetValue(this) is System.Array array)
            {
                // Arrays are written as a JSON array of their elements' texts, which Load reads back.
                JSONArray jsonArray = new JSONArray();
                foreach (object item in array)
                {
                    jsonArray.Add(new JSONString(System.Convert.ToString(item, CultureInfo.InvariantCulture)));
                }
                return jsonArray;
            }
            else
            {
                // Every other type is stored as its invariant-culture text, so an int 30 is written
                // as "30". The As* accessors convert it back on load.
                return new JSONString(System.Convert.ToString(property.GetValue(this), CultureInfo.InvariantCulture));
            }
        }
        /// <summary>
        /// Reads from the shared static FilePath; see the note on that property.
        /// </summary>
        protected virtual void Load()
        {
            Load(FilePath);
        }
        /// <summary>
        /// Empty text, whether from a missing file or a failed read, returns before parsing, so
        /// members keep their initializer values. Otherwise the parsed root goes to Load(JSONNode).
        /// </summary>
        protected virtual void Load(string filename)
        {
            string json = LoadFromFile(filename);
            if (string.IsNullOrEmpty(json)) return;
            JSONNode node = JSON.Parse(json);
            Load(node);
        }

        /// <summary>
        /// Applies a parsed JSON object to this instance, tagged properties first and then tagged
        /// fields. JSON keys that match no tagged member are ignored, and tagged members absent
        /// from the JSON stay untouched. TrainingData calls this directly with an array element
        /// instead of reading a file.
        /// </summary>
        protected virtual void Load(JSONNode node)
        {
            IEnumerable<PropertyInfo> properties = GetSerializableProperties();
            IEnumerable<FieldInfo> fields = GetSerializableFields();
            SetProperties(properties, node);
            SetFields(fields, node);
        }
        /// <summary>
        /// Returns a lazy query over the runtime type's public properties that carry
        /// SerializeField, so subclass members are included. The query is re-evaluated each time it
        /// is enumerated.
        /// </summary>
        protected IEnumerable<PropertyInfo> GetSerializableProperties()
        {
            System.Type type = this.GetType();

            PropertyInfo[] properties = type.GetProperties();

            IEnumerable<PropertyInfo> serializedProps = properties.Where(prop =>
            {
                var atr = prop.GetCustomAttribute(typeof(SerializeField));
                return atr != null;
            });
            return serializedProps;
        }

        /// <summary>
        /// Applies the same filter to public fields; non-public fields are never considered, even
        /// if tagged.
        /// </summary>
        protected IEnumerable<FieldInfo> GetSerializableFields()
        {
            System.Type type = this.GetType();

            FieldInfo[] fields = type.GetFields();

            IEnumerable<FieldInfo> serializedFields = fields.Where(field =>
            {
                var atr = field.GetCustomAttribute(typeof(SerializeField));
                return atr != null;
            });
            return serializedFields;
        }

        /// <summary>
        /// For each tagged property, a missing key or a JSON null skips the member. When a public
        /// Set{Name}FromFile method exists, it receives the raw node and owns the whole conversion;
        /// only when there is none does the type-based default run.
        /// </summary>
        protected void SetProperties(IEnumerable<PropertyInfo> properties, JSONNode json)
        {
            foreach (PropertyInfo property in properties)
            {
                string propertyName = property.Name;

                MethodInfo propertySetter = GetPropertySetter(propertyName);

                JSONNode valueNode = json[propertyName];

                if (valueNode == null || valueNode.IsNull)
                {
                    continue;
                }


                // 無い場合はデフォルト値で処理する
                if (propertySetter == null)
                {
                    SetPropertyDefault(valueNode, property);
                    continue;
                }
                object[] propertyParameters = new object[] { valueNode };

                // The node is passed as the only argument, so a custom setter must take exactly
                // one JSONNode parameter.
                propertySetter.Invoke(this, propertyParameters);
            }
        }
        /// <summary>
        /// Mirrors SetProperties for fields and uses the same Set{Name}FromFile naming for custom
        /// setters.
        /// </summary>
        protected void SetFields(IEnumerable<FieldInfo> fields, JSONNode json)
        {
            foreach (FieldInfo field in fields)
            {
                string fieldName = field.Name;

                MethodInfo fieldSetter = GetPropertySetter(fieldName);

                JSONNode valueNode = json[fieldName];

                if (valueNode == null || valueNode.IsNull)
                {
                    continue;
                }

                // 無い場合はデフォルト値で処理する
                if (fieldSetter == null)
                {
                    SetFieldDefault(valueNode, field);
                    continue;
                }
                object[] fieldParameters = new object[] { valueNode };

                fieldSetter.Invoke(this, fieldParameters);
            }
        }

        /// <summary>
        /// Handles only primitives, strings and arrays of them, plain or in a ReactiveProperty. For
        /// any other type the JSON value is silently ignored. Other read-only properties cannot be
        /// set this way.
        /// </summary>
        protected void SetPropertyDefault(JSONNode json, PropertyInfo property)
        {
            // Each branch covers both the plain type and its ReactiveProperty wrapper, and
            // SetPropertyValue decides whether to assign the member or its Value. Example:
            // Interval stored as "30" is read with AsInt and assigned 30.
            var propertyType = property.PropertyType;


            if (propertyType == typeof(int) || propertyType == typeof(ReactiveProperty<int>))
            {
                SetPropertyValue(property, json.AsInt);
            }
            else if (propertyType == typeof(long) || propertyType == typeof(ReactiveProperty<long>))
            {
                SetPropertyValue(property, json.AsLong);
            }
            else if (propertyType == typeof(float) || propertyType == typeof(ReactiveProperty<float>))
            {
                SetPropertyValue(property, json.AsFloat);
            }
            else if (propertyType == typeof(double) || propertyType == typeof(ReactiveProperty<double>))
            {
                SetPropertyValue(property, json.AsDouble);
            }
            else if (propertyType == typeof(bool) || propertyType == typeof(ReactiveProperty<bool>))
            {
                SetPropertyValue(property, json.AsBool);
            }
            else if (propertyType == typeof(string) || propertyType == typeof(ReactiveProperty<string>))
            {
                SetPropertyValue(property, json.Value);
            }

            else if (propertyType == typeof(int[]) || propertyType == typeof(ReactiveProperty<int[]>))
            {
                // The array is rebuilt from the JSON elements, so its length matches the JSON
                // array, and an empty JSON array yields an empty array rather than null.
                List<int> list = new List<int>();
                // The JSON must hold a real array, as PropertyToJSON writes it.
                foreach (JSONNode childNode in json.AsArray)
                {
                    list.Add(childNode.AsInt);
                }
                SetPropertyValue(property, list.ToArray());
            }
            else if (propertyType == typeof(long[]) || propertyType == typeof(ReactiveProperty<long[]>))
            {
                List<long> list = new List<long>();
                foreach (JSONNode childNode in json.AsArray)
                {
                    list.Add(childNode.AsLong);
                }
                SetPropertyValue(property, list.ToArray());
            }
            else if (propertyType == typeof(float[]) || propertyType == typeof(ReactiveProperty<float[]>))
            {
                List<float> list = new List<float>();
                foreach (JSONNode childNode in json.AsArray)
                {
                    list.Add(childNode.AsFloat);
                }
                SetPropertyValue(property, list.ToArray());
            }
            else if (propertyType == typeof(double[]) || propertyType == typeof(ReactiveProperty<double[]>))
            {
                List<double> list = new List<double>();
                foreach (JSONNode childNode in json.AsArray)
                {
                    list.Add(childNode.AsDouble);
                }
                SetPropertyValue(property, list.ToArray());
            }
            else if (propertyType == typeof(bool[]) || propertyType == typeof(ReactiveProperty<bool[]>))
            {
                List<bool> list = new List<bool>();
                foreach (JSONNode childNode in json.AsArray)
                {
                    list.Add(childNode.AsBool);
                }
                SetPropertyValue(property, list.ToArray());
            }
            else if (propertyType == typeof(string[]) || propertyType == typeof(ReactiveProperty<string[]>))
            {
                List<string> list = new List<string>();
                foreach (JSONNode childNode in json.AsArray)
                {
                    list.Add(childNode.Value);
                }
                SetPropertyValue(property, list.ToArray());
            }
        }
        /// <summary>
        /// Mirrors SetPropertyDefault for fields, with the same list of types and the same silent
        /// skip for any other type.
        /// </summary>
        protected void SetFieldDefault(JSONNode json, FieldInfo field)
        {
            var fieldType = field.FieldType;


            if (fieldType == typeof(int) || fieldType == typeof(ReactiveProperty<int>))
            {
                SetFieldValue(field, json.AsInt);
            }
            else if (fieldType == typeof(long) || fieldType == typeof(ReactiveProperty<long>))
            {
                SetFieldValue(field, json.AsLong);
            }
            else if (fieldType == typeof(float) || fieldType == typeof(ReactiveProperty<float>))
            {
                SetFieldValue(field, json.AsFloat);
            }
            else if (fieldType == typeof(double) || fieldType == typeof(ReactiveProperty<double>))
            {
                SetFieldValue(field, json.AsDouble);
            }
            else if (fieldType == typeof(bool) || fieldType == typeof(ReactiveProperty<bool>))
            {
                SetFieldValue(field, json.AsBool);
            }
            else if (fieldType == typeof(string) || fieldType == typeof(ReactiveProperty<string>))
            {
                SetFieldValue(field, json.Value);
            }

            else if (fieldType == typeof(int[]) || fieldType == typeof(ReactiveProperty<int[]>))
            {
                List<int> list = new List<int>();
                foreach (JSONNode childNode in json.AsArray)
                {
                    list.Add(childNode.AsInt);
                }
                SetFieldValue(field, list.ToArray());
            }
            else if (fieldType == typeof(long[]) || fieldType == typeof(ReactiveProperty<long[]>))
            {
                List<long> list = new List<long>();
                foreach (JSONNode childNode in json.AsArray)
                {
                    list.Add(childNode.AsLong);
                }
                SetFieldValue(field, list.ToArray());
            }
            else if (fieldType == typeof(float[]) || fieldType == typeof(ReactiveProperty<float[]>))
            {
                List<float> list = new List<float>();
                foreach (JSONNode childNode in json.AsArray)
                {
                    list.Add(childNode.AsFloat);
                }
                SetFieldValue(field, list.ToArray());
            }
            else if (fieldType == typeof(double[]) || fieldType == typeof(ReactiveProperty<double[]>))
            {
                List<double> list = new List<double>();
                foreach (JSONNode childNode in json.AsArray)
                {
                    list.Add(childNode.AsDouble);
                }
                SetFieldValue(field, list.ToArray());
            }
            else if (fieldType == typeof(bool[]) || fieldType == typeof(ReactiveProperty<bool[]>))
            {
                List<bool> list = new List<bool>();
                foreach (JSONNode childNode in json.AsArray)
                {
                    list.Add(childNode.AsBool);
                }
                SetFieldValue(field, list.ToArray());
            }
            else if (fieldType == typeof(string[]) || fieldType == typeof(ReactiveProperty<string[]>))
            {
                List<string> list = new List<string>();
                foreach (JSONNode childNode in json.AsArray)
                {
                    list.Add(childNode.Value);
                }
                SetFieldValue(field, list.ToArray());
            }
        }
        /// <summary>
        /// A ReactiveProperty member keeps its instance, so its subscribers stay, and gets the
        /// value as its Value.
        /// </summary>
        void SetPropertyValue(PropertyInfo property, object value)
        {
            // Example: for a ReactiveProperty<int> member, the current instance is fetched and its
            // Value is set to the int. This requires the member to be non-null, which an
            // initializer such as new ReactiveProperty<int>() provides.
            if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(ReactiveProperty<>))
                property.PropertyType.GetProperty("Value").SetValue(property.GetValue(this), value);
            else
                property.SetValue(this, value);
        }
        void SetFieldValue(FieldInfo field, object value)
        {
            if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(ReactiveProperty<>))
                field.FieldType.GetProperty("Value").SetValue(field.GetValue(this), value);
            else
                field.SetValue(this, value);
        }
        /// <summary>
        /// Looks up a public method named Set{Name}FromFile; for example, Datas gives
        /// SetDatasFromFile. Only the name is compared, so the first match is used if there are
        /// overloads. A null result means no such method exists and the default conversion applies.
        /// </summary>
        protected MethodInfo GetPropertySetter(string propertyName)
        {

            var type = this.GetType();

            MethodInfo[] methods = type.GetMethods();

            MethodInfo setter = methods.Where(method =>
                {
                    System.Text.StringBuilder stb = new System.Text.StringBuilder();
                    stb.AppendFormat("Set{0}FromFile", propertyName);
                    return method.Name == stb.ToString();
                }).FirstOrDefault();

            return setter;
        }

        /// <summary>
        /// Empty by default; subclasses may override it.
        /// </summary>
        public virtual void Reset()
        {

        }
    }

}
