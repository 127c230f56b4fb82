/*
 * Stores server records of type T in a dictionary keyed by integer id, filled from SimpleJSON
 * data. update reads the node under the subclass's name key, handling it either as one object
 * stored under id -1 when isSingle is set or as an array of objects keyed by their "id" field.
 * Each object is deserialized into the stored instance by SimpleJSONSerializer, and onDataUpdated
 * receives that instance with the change list the serializer returns. Subclasses supply name and
 * may override the update steps.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

namespace model
{
    public abstract class BaseProxy<T> where T : new ()
    {
        public delegate void DataUpdateDelegate(T data, List<String> changes);

        /// <summary>
        /// Called once per updated record, after its values have been written.
        /// </summary>
        public DataUpdateDelegate onDataUpdated;

        /// <summary>
        /// Chooses between one record stored under -1 and a collection keyed by "id".
        /// </summary>
        protected bool isSingle;

        public abstract string name
        {
            get;
        }

        public Dictionary<int, T> dataDic = new Dictionary<int, T>();

        public ProxyLogLevel logLevel = ProxyLogLevel.Basic;

        protected BaseProxy()
        {

        }

        /// <summary>
        /// When no record exists under -1, a new T is returned without being stored, so changes
        /// made to it are lost.
        /// </summary>
        protected T dataSingle
        {
            get
            {
                if (dataDic.ContainsKey(-1))
                {
                    return dataDic[-1];
                }
                else
                {
                    return new T();
                }
            }
        }

        /// <summary>
        /// The entry point for data received from the server
        /// </summary>
        public virtual void update(JSONNode json)
        {
            // Data that lacks this proxy's key is ignored, so one server response can be handed to
            // every proxy.
            if (json[name] == null)
                return;

            switch (logLevel) {
                case ProxyLogLevel.Basic:
                DebugUtil.LogJS(string.Format("Proxy {0} update: ", name), DebugTags.SERVER);
                    break;
                case ProxyLogLevel.Detailed:
                DebugUtil.LogJS(string.Format("Proxy {0} update \n {1}: ", name, json[name]), DebugTags.SERVER);
                    break;
            }

            if (isSingle)
            {
                updateAsObject(json[name].AsObject);
            }
            else
            {
                // A proxy in array mode reads each element as an object and updates it in turn.
                updateAsArray(json[name].AsArray);
            }
        }

        protected virtual void updateAsArray(JSONArray json)
        {
            // An empty array only logs a warning; records already stored are kept.
            if (json.Count == 0)
            {
                DebugUtil.LogJS(string.Format("Json array is empty, name: {0} !!", name), DebugTags.WARNING);
            }
            for (int i = 0; i < json.Count; i++)
            {
                updateAsObject(json[i].AsObject);
            }
        }

        protected virtual void updateAsObject(JSONClass json)
        {
            int id;

            // Single mode ignores any "id" field in the object.
            if (isSingle)
            {
                id = -1;
            }
            else
            {
                id = json["id"].AsInt;
            }

            //prepare object if it doesnt exist
            if (!dataDic.ContainsKey(id))
            {
                dataDic[id] = new T();
            }

            //update values 
            List<string> updateChanges = SimpleJSONSerializer.deserialize(json, dataDic[id]);

            if (onDataUpdated != null)
            {
                onDataUpdated(dataDic[id], updateChanges);
            }
        }


        /// <summary>
        /// Used  only for testing without server connection
        /// </summary>
        /// <param name="mockPath">Mock path.</param>
        public void updateWithMock(string mockPath)
        {
            //for mock test
            DebugUtil.LogJS("updateWithMock mockPath: " + mockPath, DebugTags.CHECK_POINT);

            // The path is resolved inside a Resources folder, without the file extension.
            TextAsset assetTextFile = (TextAsset)Resources.Load(mockPath, typeof(TextAsset));
            string mockResponseString = assetTextFile.text;

            JSONNode json = JSONNode.Parse(mockResponseString);

            // Mock data goes through the same update path as server data.
            update(json);
        }


        public T getDataById(int id)
        {
            // A missing id is logged and gives default(T), which is null for class types.
            if (!dataDic.ContainsKey(id))
            {
                DebugUtil.LogJS(name + " > no item with this id: " + id, DebugTags.WARNING);
                return default(T);
            }
            return dataDic[id];
        }

        public void clearAll() {
            // Removes every record without calling onDataUpdated.
            dataDic.Clear();
        }
    }
}
