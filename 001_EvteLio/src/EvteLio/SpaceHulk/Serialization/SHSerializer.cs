/*
 * Saves and restores the singleton SHModel as BinaryFormatter bytes inside a save stream whose
 * first four bytes hold an int offset. Saving calls PrepareSerialization on the model before
 * serializing it. Loading deserializes the bytes, installs the result as Combat.Model, runs
 * HardLoadAfterDeserialization and then passes MissionControlData to MissionControlManager. The
 * generic object helpers return null when serialization fails, but deserialization errors
 * propagate to the caller.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace EvteLio.SpaceHulk.Serialization
{
    public class SHSerializer
    {
        public static byte[] SaveModel(bool innocent)
        {
            GarroTix.NetworkedCombatSystem.Model.SHModel model = GarroTix.NetworkedCombatSystem.Model.SHModel.Instance;

            model.PrepareSerialization(innocent);

            byte[] results = ObjectToCompressedByteArray(model);
            return results;
        }

        /// <summary>
        /// Logs and returns null when the bytes deserialize to something other than an SHModel. A
        /// malformed stream throws from the formatter instead.
        /// </summary>
        public static GarroTix.NetworkedCombatSystem.Model.SHModel LoadModel(byte[] data)
        {
            GarroTix.NetworkedCombatSystem.Model.SHModel model = ObjectFromCompressedByteArray(data) as GarroTix.NetworkedCombatSystem.Model.SHModel;
            if(model == null)
                Debugger.LogError("Model deserialization failed ! SHModel is null.");
            return model;
        }
        /// <summary>
        /// The header int is read with BitConverter in machine byte order, and the model is written
        /// four bytes past that value. Example: a header value of 100 places the model at byte 104.
        /// </summary>
        public static void SaveModelToFile(MemoryStream TemporalSaveMission)
        {   
            byte[] modelData = SaveModel(true);
            
            byte[] campaignComponentPosByteArray = new byte[4];
            int saveMissionPos = -1;
            
            TemporalSaveMission.Seek(0, SeekOrigin.Begin);
            TemporalSaveMission.Read(campaignComponentPosByteArray, 0, 4);
            saveMissionPos = BitConverter.ToInt32(campaignComponentPosByteArray, 0);
            saveMissionPos += 4;
            TemporalSaveMission.Seek(saveMissionPos, SeekOrigin.Begin);
            TemporalSaveMission.Write(modelData, 0, modelData.Length);
        }
        /// <summary>
        /// Reads from the same header-derived offset to the end of the stream, so everything after
        /// the offset is treated as model bytes. The model is assigned to Combat.Model before
        /// HardLoadAfterDeserialization and the mission-control restore run.
        /// </summary>
        public static void LoadModelFromFile(MemoryStream TemporalSaveMission)
        {
            byte[] campaignComponentPosByteArray = new byte[4];
            byte[] byteArray;
            int missionSavePos;

            TemporalSaveMission.Seek(0, SeekOrigin.Begin);
            TemporalSaveMission.Read(campaignComponentPosByteArray, 0, 4);
            missionSavePos = BitConverter.ToInt32(campaignComponentPosByteArray, 0);
            missionSavePos += 4;
            byteArray = new byte[(int)TemporalSaveMission.Length - missionSavePos];
            TemporalSaveMission.Seek(missionSavePos, SeekOrigin.Begin);
            TemporalSaveMission.Read(byteArray, 0, (int)TemporalSaveMission.Length - missionSavePos);

            GarroTix.NetworkedCombatSystem.Model.SHModel model = LoadModel(byteArray);
            GarroTix.NetworkedCombatSystem.Combat.Model = model;
            model.HardLoadAfterDeserialization();
            Manager.MissionControlManager.Deserialize(model.MissionControlData);
        }

        /// <summary>
        /// Catches any serialization failure, logs the object with the message and stack trace, and
        /// returns null instead of throwing.
        /// </summary>
        public static byte[] ObjectToByteArray(object obj)
        {
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                MemoryStream memoryStream = new MemoryStream();
                formatter.Serialize(memoryStream, obj);
                byte[] result = memoryStream.ToArray();
                memoryStream.Close();
                return result;
            }
            catch(Exception E)
            {
                UnityEngine.Debug.LogError("Object " + obj + " serialization error: " + E.Message + " " + E.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Unlike ObjectToByteArray this has no catch, so invalid data throws to the caller.
        /// </summary>
        public static object ObjectFromByteArray(byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            ms.Position = 0;
            BinaryFormatter formatter = new BinaryFormatter();
            object result = formatter.Deserialize(ms);
            ms.Close();

            return result;
        }

        public static byte[] ObjectToCompressedByteArray(object obj)
        {
            byte[] bytes = ObjectToByteArray(obj);
            if(bytes == null) return null;
            UnityEngine.Debug.LogWarning("Not being compressed!!!");
            return bytes;
        }

        public static object ObjectFromCompressedByteArray(byte[] data)
        {
            UnityEngine.Debug.LogWarning("Not being unzipped!!!");
            return ObjectFromByteArray(data);
        }
    }
}
