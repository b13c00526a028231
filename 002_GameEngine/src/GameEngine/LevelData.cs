using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;
using System.Xml;
using System.Reflection;

namespace GameEngine
{
    /// <summary>
    /// One saved level holds its name, its player type and a descriptor for every object in it.
    /// </summary>
    public class LevelData
    {
        //Contains the list of Geometric Object Descriptors for saving a level file.
        public string name;
        public LevelPlayersType levelPlayersType;
        public List<GameObjectDescriptor> listGOD;

        // Used to pass data from Xml(ListValues) to the fields when loading. The types my class uses must be listed here.
        public static Type[] listTypes = new Type[]{typeof(int),typeof(float),typeof(Vector2),typeof(Vector3),typeof(Vector4),typeof(Color), typeof(Quaternion), typeof(TimeSpan)};

        public LevelData()
        {
            name = "";
            // New levels default to two players.
            levelPlayersType = LevelPlayersType.TwoPlayers;

            listGOD = new List<GameObjectDescriptor>();
        }
        /// <summary>
        /// Load Level, is called by the MenuLevel based on its index.
        /// </summary>
        public void loadLevel()
        {
            foreach (GameObjectDescriptor god in listGOD)
            {
                god.loadStoredValues();
                god.addObjectToGameWorld(Core.GameWorld);
            }
            
		}

    }

    /// <summary>
    /// Serialisable record of one game object: its class, its base kind, and parallel lists of
    /// public field names and values. ListValues[i] is the value of the field named ListFields[i].
    /// </summary>
    public class GameObjectDescriptor
    {
        public GameObjectClass gameObjectClass;
        public GameObjectBase gameObjectBase;
        //All available fields on the class
        public List<string> ListFields;
        //Those fields we want the editor to control.
        [XmlIgnore]
        List<System.Reflection.FieldInfo> ListFieldInfo;
        //Same as AllFields, but only values of the allowed fields.
        public List<object> ListValues;


        /// <summary>
        /// Not written to the file. The object is rebuilt from the stored lists instead.
        /// </summary>
        [XmlIgnore]
        public GameObject gameObject;

        #region Object creation and deletion

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to deserialize.
        /// </summary>
        public GameObjectDescriptor()
        {
        }

        /// <summary>
        /// The object must exist before its fields can be listed and read.
        /// </summary>
        public GameObjectDescriptor(GameObjectClass GameObjectClass_)
        {
            gameObjectClass = GameObjectClass_;
            createGameObject();
            createFieldList();
            createFieldValueMap();

        }

        public void createGameObject()
        {
            // Physical is tested first, so a type matching both is treated as physical.
            // IsSubclassOf is false for the exact base type itself.
            if (gameObject.GetType().IsSubclassOf(typeof(GameObjectPhysical)))
                gameObjectBase = GameObjectBase.GameObjectPhysical;
            else if (gameObject.GetType().IsSubclassOf(typeof(GameObjectDrawable)))
                gameObjectBase = GameObjectBase.GameObjectDrawable;
            else
                gameObjectBase = GameObjectBase.GameObject;

        }

        public void createFieldList()
        {   //Create an array of FieldInfo filled with the public fields of the class we want to instantiate.
            // GetFields() returns only public fields, static ones included, so private state is
            // never saved.
            ListFieldInfo = new List<FieldInfo>(gameObject.GetType().GetFields());
            //Create the List string and List object containers
            ListFields = new List<string>();
            ListValues = new List<object>();
            //Fill ListFields with the names and List values with the default values of the classes.
            foreach (var thisField in ListFieldInfo)
            {
                ListFields.Add(thisField.Name);
                // Values are read from the live object, so whatever its constructor set is what
                // gets stored.
                ListValues.Add(thisField.GetValue(gameObject));
            }
        }

        public void createFieldValueMap()
        {   //I don't want to save the default values, but I want the editor to access them.
        }

        public void loadStoredValues()
        {
            createGameObject();
            loadFieldValueMap();
        }

        private void loadFieldValueMap()
        {
            // Relies on both lists having the same length and order. An unknown name makes
            // GetField return null and SetValue throw. A value of the wrong type also throws.
            for (int i = 0; i < ListFields.Count; i++)
            {
                string fieldName = ListFields[i];
                object fieldValue = ListValues[i];
                gameObject.GetType().GetField(fieldName).SetValue(gameObject, fieldValue);
            }
        }

        public void addObjectToGameWorld(GameWorld gameWorld)
        {
            //Depending on the base Game Object we need to manage this object accordingly.
            switch (gameObjectBase)
            {
                case GameObjectBase.GameObject:
                    gameWorld.AddGameObject(gameObject);
                    break;
                case GameObjectBase.GameObjectDrawable:
                    gameWorld.AddGameObject((GameObjectDrawable) gameObject);
                    break;
                case GameObjectBase.GameObjectPhysical:
                    gameWorld.AddGameObject((GameObjectPhysical) gameObject);
                    break;
            }
        }

        public void removeObjectFromGameWorld(GameWorld gameWorld)
        {
            // Mirrors addObjectToGameWorld so removal uses the same overload as adding.
            switch (gameObjectBase)
            {
                case GameObjectBase.GameObject:
                    gameWorld.RemoveGameObject(gameObject);
                    break;
                case GameObjectBase.GameObjectDrawable:
                    gameWorld.RemoveGameObject((GameObjectDrawable)gameObject);
                    break;
                case GameObjectBase.GameObjectPhysical:
                    gameWorld.RemoveGameObject((GameObjectPhysical)gameObject);
                    break;
            }
        }

        #endregion

        public override string ToString()
        {
            return gameObjectClass.ToString() + " - " + gameObject.Name;
        }

    }
}
