/*
 * Persists SaveUserData as an encrypted JSON file in the app's persistent data folder and keeps
 * the last loaded or saved copy cached in memory. Token, game id and last save date go to
 * PlayerPrefs instead, and the keychain is only cleared from here. Reading runs file bytes,
 * StringCipher.Decrypt and JsonUtility in turn, then copies in the PlayerPrefs last save date.
 * Writing runs the same steps in reverse.
 */
using UnityEngine;
using System.Text;
using System.IO;
using System;
using System.Security.Policy;
using SimpleJSON;
using EncryptStringSample;
using Debug = UnityEngine.Debug;

public class LocalStorage
{
	/// <summary>
	/// Set only when GetNewLocalSaves creates a fresh save.
	/// </summary>
	public bool isInitialSave = false;
    private IOSKeyChainStorage _iosKeyChain = new IOSKeyChainStorage();
    public SaveUserData CachedUserProgress { get; private set; }





    public bool DontEncryptLocalSaves { get { return ResourceManager.GetGeneralSettings().DontEncryptLocalSaves; } }



    public SaveUserData GetLocalSaves()
    {
        // If reading yields null the cache stays empty, so the next call tries the file again.
        if(CachedUserProgress == null)
        {
            CachedUserProgress = ReadLocalSaves();
        }

        return CachedUserProgress;
    }


    public void ClearSave()
    {
        // Only the cache is dropped; the file on disk is kept, so the next GetLocalSaves reads it
        // again.
        CachedUserProgress = null;
    }


    public SaveUserData GetNewLocalSaves()
    {
        // A fresh save is made only when nothing is cached, and its first entry time is set to the
        // current time.
        if (CachedUserProgress == null)
        {
            CachedUserProgress = new SaveUserData();
			CachedUserProgress.analyticsData.analyticsStats.firstEntryTime = DateTimeUtils.GetCurrentTime();
			isInitialSave = true;
        }

        return CachedUserProgress;
    }


    public void SaveUserProgress(SaveUserData userProgress)
    {

        // The passed object becomes the cache before writing, so later reads return it without
        // touching the file.
        CachedUserProgress = userProgress;

        WriteLocalSaves(CachedUserProgress);
    }
    
    
    
	public void ClearKeyChain ()
	{
        _iosKeyChain.RemoveAllData();
	}



	public string GetGameToken()
	{
        string token = null;

        // With a null default, a key that was never set yields null.
        token = PlayerPrefs.GetString(Constants.GetKeyGameToken(), null);

        return token;
    }
    


	public void SaveGameToken(string token)
	{

        PlayerPrefs.SetString(Constants.GetKeyGameToken(), token);
    }
    
    
    
	public string GetGameId ()
	{
        string token = null;

        token = PlayerPrefs.GetString(Constants.GetKeyGameId(), null);

        return token;
	}



	public void SaveGameId(string token)
	{
        PlayerPrefs.SetString(Constants.GetKeyGameId(), token);
    }

    public long GetLastSaveDate()
    {
        string value = PlayerPrefs.GetString("PlayerPrefs.LastSaveDate");

        long result;
        // A missing key reads as an empty string, which fails to parse and gives -1.
        if(long.TryParse(value, out result))
        {
            return result;
        }
        else
        {
            return -1;
        }
    }

    public void SetLastSaveDate(long value)
    {
        PlayerPrefs.SetString("PlayerPrefs.LastSaveDate", value.ToString());
    }

    public void SetLastSaveDate(string value)
    {
        PlayerPrefs.SetString("PlayerPrefs.LastSaveDate", value.ToString());
    }
    private SaveUserData ReadLocalSaves()
	{
		SaveUserData localSaves = null;

        if (File.Exists (Application.persistentDataPath + "/data.json")) {

			string message = Encoding.UTF8.GetString (File.ReadAllBytes (Application.persistentDataPath + "/data.json"));

                // Any failure to decrypt or parse is logged and leaves the result null.
                try
                {
                    message = StringCipher.Decrypt(message, "SAVE_ENCRYPTION_KEY_PLACEHOLDER");
                    localSaves = JsonUtility.FromJson<SaveUserData>(message);

                }
                catch (Exception ex)
                {
                    Debug.LogError("Cant decrypt saves!");
                }

        }

        if(localSaves != null)
        {
            // The last save date comes from PlayerPrefs, not from the file, and overwrites the
            // loaded value.
            localSaves.progressData.LastSaveDate = GetLastSaveDate();
        }
		
        return localSaves;
    }
	
	

	public void WriteLocalSaves(SaveUserData data)
	{
		string userData;

		userData = JsonUtility.ToJson (data);

        userData = StringCipher.Encrypt(userData, "SAVE_ENCRYPTION_KEY_PLACEHOLDER");

        WriteLocalSaves(Encoding.UTF8.GetBytes(userData));
	}



    void WriteLocalSaves(byte[] bytes)
	{
        WriteLocalSaves(bytes, "data.json");
	}



	void WriteLocalSaves(byte[] bytes, string fileName)
	{
        // An empty byte array writes nothing; otherwise File.Create replaces any existing file.
        if (bytes.Length >= 1)
        {
            FileStream file = File.Create(Application.persistentDataPath + "/" + fileName);

            file.Write(bytes, 0, bytes.Length);
			file.Flush();
            file.Close();
			
        }
    }
	
	
}
