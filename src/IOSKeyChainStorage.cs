/*
 * Keeps key/value strings as one JSON object stored in the keychain through KeyChainBinding under
 * a single app key. The object is read on the first GetData or SetData and then cached. SetData
 * rewrites the whole object only when a value changes. RemoveAllData drops the cache and deletes
 * the keychain data.
 */
using EncryptStringSample;


using SimpleJSON;

using System;

using UnityEngine;





public class IOSKeyChainStorage
{

    private const string FY_APP_KEY = "fyappkey";

    

    private JSONClass _cachedData;



    public IOSKeyChainStorage()

    {



    }



    public string GetData(string key)

    {

        if (_cachedData == null)

        {

            _cachedData = GetAllData();

        }

        

        

        return _cachedData[key];

    }



    public void SetData(string key, string data)

    {

        if(_cachedData == null)

        {

            _cachedData = GetAllData();

        }



        // An unchanged value causes no keychain write.
        if (!data.Equals(_cachedData[key]))

        {

            _cachedData[key] = data;

            SaveAllData();

        }

    }



    public void RemoveAllData()

    {

        // Clearing the cache makes the next read reload from the keychain.
        _cachedData = null;

        KeyChainBinding.DeleteKeyChainData();

    }



    private JSONClass GetAllData()

    {

        JSONClass type = new JSONClass();





        string appKey;

        string data;



    

        KeyChainBinding.GetKeyChainData(out appKey, out data);

       



        Debug.LogFormat("appKey = {0}", appKey);

        // With no stored app key, or when the data fails to parse, an empty JSON object is
        // returned, and a parse failure is logged as an error.
        if (appKey != null)

        {

            try

            {

                JSONNode json = JSONNode.Parse(data);
                type = json.AsObject;

            }
            catch (Exception e)

            {

                Debug.LogError("Cant parse keychain json! " + e.Message);

            }

        }





        return type;





    }

    private void SaveAllData()
    {

        KeyChainBinding.SetKeyChainData(FY_APP_KEY, _cachedData.ToString());
    }



}
