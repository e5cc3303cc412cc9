/*
 * Loads or wipes saved progress when its object starts. If DataSaver.ending equals 5, it resets
 * DataSaver's progress fields and PlayerHealth.numDeaths to starting values. It then overwrites
 * the three save files in Application.persistentDataPath with those values. Otherwise it reads
 * back each save file that exists into the same static fields. The files hold ten ints, seven
 * bools and one string in fixed positions, the same layout EndL1 and EndL2 write. Update only logs
 * the death count.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class DataReset : MonoBehaviour
{
    // Save files only hold arrays of primitives and strings, which need no type binding.
    class SaveBinder : SerializationBinder
    {
        /// <summary>
        /// Throws for every type name the formatter asks it to bind, so Deserialize fails with a
        /// SerializationException instead of building that type. A load goes through only when the
        /// formatter reads the data without asking the binder.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Any other value of ending takes the load path below. The reset also sets ending back to
        // 0, so the wipe does not repeat on a later start unless something sets ending to 5 again.
        if (DataSaver.ending == 5)
        {
            DataSaver.onLevel = 1;
            DataSaver.perfection = true;
            DataSaver.baublesPerf = true;
            DataSaver.deathsPerf = true;
            DataSaver.shame = "caused horrible glitches in the game (because this message is never supposed to display)";
            DataSaver.ending = 0;
            DataSaver.l1p = false;
            DataSaver.l1b = 0;
            DataSaver.l1d = 0;
            DataSaver.l2p = false;
            DataSaver.l2b = 0;
            DataSaver.l2d = 0;
            DataSaver.l3p = false;
            DataSaver.l3b = 0;
            DataSaver.l3d = 0;
            DataSaver.l4p = false;
            DataSaver.l4b = 0;
            DataSaver.l4d = 0;
            PlayerHealth.numDeaths = 0;
            
            // Save all
            int[] theInts = { DataSaver.l1b, DataSaver.l1d, DataSaver.l2b, DataSaver.l2d, DataSaver.l3b, DataSaver.l3d, DataSaver.l4b, DataSaver.l4d, PlayerHealth.numDeaths, DataSaver.onLevel };

            BinaryFormatter intFormatter = new BinaryFormatter();
            // FileMode.Create makes the file or truncates an existing one, so the reset values
            // fully replace the old save.
            FileStream intFile = new FileStream(Application.persistentDataPath + "/intSave.luminous", FileMode.Create);
            intFormatter.Serialize(intFile, theInts);
            intFile.Close();

            // Bool order must match the reads below: perfection, l1p to l4p, baublesPerf,
            // deathsPerf.
            bool[] theBools = { DataSaver.perfection, DataSaver.l1p, DataSaver.l2p, DataSaver.l3p, DataSaver.l4p, DataSaver.baublesPerf, DataSaver.deathsPerf };

            FileStream boolFile = new FileStream(Application.persistentDataPath + "/boolSave.luminous", FileMode.Create);
            intFormatter.Serialize(boolFile, theBools);
            boolFile.Close();

            string[] theStrings = { DataSaver.shame };

            FileStream stringFile = new FileStream(Application.persistentDataPath + "/stringSave.luminous", FileMode.Create);
            intFormatter.Serialize(stringFile, theStrings);
            stringFile.Close();
        }
        else
        {
            // Each file loads on its own; if a file is missing, the fields it would fill keep
            // whatever values they already hold.
            if (File.Exists(Application.persistentDataPath + "/intSave.luminous"))
            {
                BinaryFormatter intFormatter = new BinaryFormatter();
                intFormatter.Binder = new SaveBinder();
                FileStream intFile = new FileStream(Application.persistentDataPath + "/intSave.luminous", FileMode.Open);
                // The cast throws InvalidCastException if the file holds anything but an int
                // array. An array with fewer than ten entries makes the index reads below throw.
                int[] theInts = (int[])intFormatter.Deserialize(intFile);
                intFile.Close();

                // Index order matches the writers: bauble and death pairs for levels 1 to 4, then
                // total deaths at 8 and the current level at 9.
                DataSaver.l1b = theInts[0];
                DataSaver.l1d = theInts[1];
                DataSaver.l2b = theInts[2];
                DataSaver.l2d = theInts[3];
                DataSaver.l3b = theInts[4];
                DataSaver.l3d = theInts[5];
                DataSaver.l4b = theInts[6];
                DataSaver.l4d = theInts[7];
                PlayerHealth.numDeaths = theInts[8];
                DataSaver.onLevel = theInts[9];
            }

            if (File.Exists(Application.persistentDataPath + "/boolSave.luminous"))
            {
                BinaryFormatter boolFormatter = new BinaryFormatter();
                boolFormatter.Binder = new SaveBinder();
                FileStream boolFile = new FileStream(Application.persistentDataPath + "/boolSave.luminous", FileMode.Open);
                bool[] theBools = (bool[])boolFormatter.Deserialize(boolFile);
                boolFile.Close();

                DataSaver.perfection = theBools[0];
                DataSaver.l1p = theBools[1];
                DataSaver.l2p = theBools[2];
                DataSaver.l3p = theBools[3];
                DataSaver.l4p = theBools[4];
                DataSaver.baublesPerf = theBools[5];
                DataSaver.deathsPerf = theBools[6];
            }

            if (File.Exists(Application.persistentDataPath + "/stringSave.luminous"))
            {
                BinaryFormatter stringFormatter = new BinaryFormatter();
                stringFormatter.Binder = new SaveBinder();
                FileStream stringFile = new FileStream(Application.persistentDataPath + "/stringSave.luminous", FileMode.Open);
                string[] theStrings = (string[])stringFormatter.Deserialize(stringFile);
                stringFile.Close();

                DataSaver.shame = theStrings[0];
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Writes the static death count to the console every frame.
        Debug.Log(PlayerHealth.numDeaths);
    }
}
