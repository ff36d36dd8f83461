/*
 * Saves and reads PvP team data in Firebase Realtime Database at users/{id}/pvp, stored as
 * JsonUtility JSON of a TeamPvP. The local team is pushed on enable and when P is pressed.
 * Pressing F asks an HTTP endpoint for a random opponent uid, reads that user's team, and passes
 * it to onOpponentDataLoaded on the main thread. A context-menu action writes the same team under
 * knownUserID.
 */
using System;
using System.Collections;
using Common.Utilities;
using Database;
using Firebase.Database;
using Firebase.Extensions;
using Gameplay;
using Hero.Manager;
using Services;
using UnityEngine;

public class TestDataPvP : MonoBehaviour
{
    public TeamPvP team;
    public TeamPvP teamGot;
    public string opponentName;
    /// <summary>
    /// Receives the decoded opponent team together with that opponent's uid.
    /// </summary>
    public Action<TeamPvP,string> onOpponentDataLoaded;

    private HeroDatabaseManager heroDatabaseManager;
    [SerializeField] private string url = "/users/USER_ID_PLACEHOLDER/pvpteam";
    [SerializeField] private PartyDataGameplay allyData;
    [SerializeField] private PartyDataGameplay enemyData;

    public string knownUserID;

    private void Awake()
    {
        heroDatabaseManager = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
    }

    private void OnEnable()
    {
        PushTeamData();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            PushTeamData();
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            FindOpponent();
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            
        }
    }

    public void PushTeamData()
    {
        // Assumes a user is already signed in through the authentication manager.
        string userID = GameSingleton.Instance.AuthenticationManager.CurrentAuth.CurrentUser.UserId;
        // The write replaces whatever sits at this node. Its task is neither awaited nor checked.
        FirebaseDatabase.DefaultInstance.RootReference.Child("users").Child(userID).Child("pvp").SetRawJsonValueAsync(JsonUtility.ToJson(team));
    }

    [ContextMenu("Find Opponent")]
    public void FindOpponent()
    {
        string userID = GameSingleton.Instance.AuthenticationManager.CurrentAuth.CurrentUser.UserId;
        // The current user's uid goes into the query string so the endpoint can return someone
        // else.
        StartCoroutine(DoFindOpponent("https://functions.example/getRandomUid?uid="+ userID));
    }

    IEnumerator DoFindOpponent(string url)
    {
        var www = new WWW(url);
        // Yielding the WWW suspends the coroutine until the request finishes.
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // The whole response body is treated as the opponent's uid.
            GetOpponentTeamData(www.text);
        }
        else
        {
            Debug.Log(www.error);
        }
        // Disposed on both the success and the error path.
        www.Dispose();
    }

    private void GetOpponentTeamData(string opponentUserID)
    {
        FirebaseDatabase.DefaultInstance.RootReference.Child("users").Child(opponentUserID).Child("pvp").GetValueAsync().ContinueWithOnMainThread(task =>
        {
            // ContinueWithOnMainThread runs this on Unity's main thread, so listeners can touch
            // scene objects.
            teamGot = JsonUtility.FromJson<TeamPvP>(task.Result.GetRawJsonValue());
            onOpponentDataLoaded?.Invoke(teamGot, opponentUserID);
        });
    }

	[ContextMenu("Push Team Data")]
    public void PushFakeTeam()
    {
        Debug.Log("Push Fake");
        DatabaseReference pvpTeamReference = FirebaseDatabase.DefaultInstance.RootReference.Child("users").Child(knownUserID).Child("pvp");
        // Uses plain ContinueWith, so this callback only logs the outcome and may run off the main
        // thread.
        pvpTeamReference.SetRawJsonValueAsync(JsonUtility.ToJson(team)).ContinueWith(task =>
        {
            if (!task.IsFaulted && !task.IsCanceled)
            {
                Debug.Log("Success");
            }
            else
            {
                Debug.Log("Failed");
            }
        });
    }

}
