/*
 * Connects to the Firebase Realtime Database to keep a small leaderboard and to read and write
 * best-score data. Start checks dependencies in a task continuation and, when they are available,
 * sets the database URL and attaches a listener on "Leaders" that rebuilds the leaderBoard
 * strings. Continuations can run off Unity's main thread, so work that needs the main thread, such
 * as starting a coroutine, is queued on ExecuteOnMainThread and drained in Update. AddScore runs
 * AddScoreTransaction, which keeps at most MaxScores entries by replacing the lowest score. The
 * remaining methods write or read the "BestScore" and "Users" nodes and log the results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using UnityEngine;
using UnityEngine.UI;

public class Tok2Google : MonoBehaviour
{
    /// <summary>
    /// Shared between task threads and the main thread; both the enqueue and the drain lock on the
    /// queue itself.
    /// </summary>
    public static readonly Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action>();

    /// <summary>
    /// Slot 0 always holds the title string, and the leaderboard lines follow it.
    /// </summary>
    private ArrayList leaderBoard;

    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    private string logText = string.Empty;

    private string email = string.Empty;

    /// <summary>
    /// Score and email go into each new leaderboard entry; AddScore rejects a zero score or an
    /// empty email.
    /// </summary>
    private int score = 100;

    private Vector2 scrollViewVector = Vector2.zero;

    private bool UIEnabled = true;

    private const int MaxScores = 3;

    void Start()
    {
        leaderBoard = new ArrayList();
        leaderBoard.Add("Firebase Top " + MaxScores.ToString() + " Scores");

        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            // This continuation may run on a worker thread, so InitializeFirebase and the listener
            // setup run there too.
            dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                InitializeFirebase();
            }
            else
            {
                Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });

        // Logs at once, before the dependency check has finished.
        Debug.Log("END");
    }

    void Update()
    {
        lock (ExecuteOnMainThread)
        {
            while (ExecuteOnMainThread.Count > 0)
            {
                // Runs every queued action in arrival order while holding the lock, one frame's
                // worth at a time.
                ExecuteOnMainThread.Dequeue()();
            }
        }
    }

    // Setup the Firebase system
    protected virtual void InitializeFirebase()
    {
        Debug.Log("InitializeFirebase");

        FirebaseApp app = FirebaseApp.DefaultInstance;
        FirebaseEditorExtensions.SetEditorDatabaseUrl(app, "https://sample-game-db.example/");

        // A URL from the app's own options replaces the one set just above.
        if (app.Options.DatabaseUrl != null)
            FirebaseEditorExtensions.SetEditorDatabaseUrl(app, app.Options.DatabaseUrl);

        StartListener();
    }

    // Initialize the FireBase system with a listener, whenever the data changes, based on the number of scores, this grabs the entire leader board
    protected void StartListener()
    {
        // OrderByChild("score") orders the children by ascending score. The handler fires once
        // when attached and again on every change to "Leaders".
        FirebaseDatabase.DefaultInstance.GetReference("Leaders").OrderByChild("score").ValueChanged += (object sender2, ValueChangedEventArgs e2) =>
        {
            if (e2.DatabaseError != null)
            {
                Debug.LogError(e2.DatabaseError.Message);
                return;
            }

            Debug.Log("Received values for Leaders. " + leaderBoard.Count);

            // The title is saved before Clear so that slot 0 survives each rebuild.
            var title = leaderBoard[0].ToString();
            Debug.Log(title);

            leaderBoard.Clear();
            leaderBoard.Add(title);
            if (e2.Snapshot != null && e2.Snapshot.ChildrenCount > 0)
            {
                foreach (var childSnapshot in e2.Snapshot.Children)
                {
                    // Stops at the first child without a score and keeps the entries gathered so
                    // far.
                    if (childSnapshot.Child("score") == null || childSnapshot.Child("score").Value == null)
                    {
                        Debug.LogError("Bad data in sample.  Did you forget to call SetEditorDatabaseUrl with your project id?");
                        break;
                    }
                    else
                    {
                        Debug.Log("Leaders entry : " +
                                  childSnapshot.Child("email").Value.ToString() + " - " +
                                  childSnapshot.Child("score").Value.ToString());

                        // Children arrive lowest score first, so inserting each at index 1 puts
                        // the highest first: scores 10, 30, 50 give title, "50 ...", "30 ...", "10
                        // ...".
                        leaderBoard.Insert(1, childSnapshot.Child("score").Value.ToString() + "  " + childSnapshot.Child("email").Value.ToString());
                    }
                }
            }
        };

        lock (ExecuteOnMainThread)
        {
            // StartCoroutine must run on the main thread, and this method can be reached from the
            // dependency-check continuation, so the call is queued for Update.
            ExecuteOnMainThread.Enqueue(() =>
            {
                StartCoroutine(DelayChangeUserInfo());
            });
        }
    }

    private IEnumerator DelayChangeUserInfo()
    {
        Debug.Log("StartCoroutine 2 start");
        yield return new WaitForSeconds(0.1f);
        ChangeUserInfo();
    }

    // Function used to update the number of scores and sort out the MaxScores
    TransactionResult AddScoreTransaction(MutableData mutableData)
    {
        // The value is null when "Leaders" holds nothing; list-shaped data comes back as a List of
        // objects.
        List<object> leaders = mutableData.Value as List<object>;

        Debug.Log("leader count : " + (leaders == null ? 0 : leaders.Count));

        Debug.Log("score : " + score);
        Debug.Log("MaxScores : " + MaxScores);
        if (leaders == null)
        {
            leaders = new List<object>();
        }
        else if (mutableData.ChildrenCount >= MaxScores)
        {
            long minScore = long.MaxValue;
            object minVal = null;
            foreach (var child in leaders)
            {
                // Entries that are not dictionaries are ignored when searching for the minimum.
                if (!(child is Dictionary<string, object>))
                    continue;
                // Unboxing needs the stored score to be exactly a long, or the cast throws.
                long childScore = (long)((Dictionary<string, object>)child)["score"];
                if (childScore < minScore)
                {
                    Debug.Log("childScore : " + childScore);
                    Debug.Log("minScore : " + minScore);

                    minScore = childScore;
                    minVal = child;
                }
            }
            // If the new score is lower than the min entry, we abort..
            if (minScore > score)
            {
                return TransactionResult.Abort();
            }

            // Remove the min entry, so we can add the new one in the future.
            leaders.Remove(minVal);
        }

        // Now we add the new score as a new entry.
        Dictionary<string, object> newScoreMap = new Dictionary<string, object>();
        newScoreMap["score"] = score;
        newScoreMap["email"] = email;
        // Starting from three entries, one is removed and one is added, so the count stays at
        // MaxScores.
        leaders.Add(newScoreMap);

        // You must set the Value to indicate data at that location has changed.
        mutableData.Value = leaders;
        // Firebase may call this handler more than once with fresh data if the node changes
        // concurrently, so it must depend only on mutableData and these fields.
        return TransactionResult.Success(mutableData);
    }

    // Adds the current score to the leaderboard
    public void AddScore()
    {
        Debug.Log("AddScore score : " + score);

        if (score == 0 || string.IsNullOrEmpty(email))
        {
            Debug.Log("invalid score or email.");
            return;
        }

        Debug.Log(String.Format("Attempting to add score {0} {1}", email, score.ToString()));

        DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference("Leaders");

        // This read only logs the current "Leaders" data and runs alongside the transaction below,
        // which does not wait for it.
        reference.GetValueAsync().ContinueWith(task => {
            if (task.Exception != null) {
                Debug.Log(task.Exception.ToString());
                return;
            }
            else if (task.IsCompleted) {
                Debug.Log("Transaction complete.");
            }

            DataSnapshot snapshot = task.Result;

            Debug.Log(snapshot.GetRawJsonValue());

            // Reads the child keyed "0", the first element of the list-shaped leaderboard.
            reference.Child("0").GetValueAsync().ContinueWith(task1 => {
          
                Debug.Log(task1.Result.GetRawJsonValue());
            });

            // Checks for an "email" child on the "Leaders" node itself, not on an entry.
            if (snapshot.HasChild("email")) {
                object emailInfo = snapshot.Child("email").GetValue(true);
                Debug.Log(emailInfo);
            }
        });

        // Use a transaction to ensure atomicity of the entire leaderboard, we could have used a shared
        // current highscore variable in the database, but that's not really true with multiple leaderboards
 
        Debug.Log("Running Transaction...");

        // The transaction works on the whole "Leaders" list, where the listener reads the scores.
        reference
            .RunTransaction(AddScoreTransaction)
            .ContinueWith(task => {
                if (task.Exception != null) {
                    Debug.Log(task.Exception.ToString());
                }
                else if (task.IsCompleted) {
                    Debug.Log("Transaction complete.");
                }
            });
    }

    private void ChangeUserInfo()
    {
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference("Users");

        // Push creates a unique child key locally; nothing is written until a value is set at that
        // key.
        var allUserKeys = reference.Push().Key;

        Debug.Log(allUserKeys);
    }

    //  Users
    //
    //      User001
    //
    //      User002
    //
    //      User003

    private void AddUserDataBase()
    {
        DatabaseReference reffb = FirebaseDatabase.DefaultInstance.RootReference;

        // Writes one field under a fixed user key and leaves that user's other fields in place.
        reffb.Child("Users").Child("User003").Child("email").SetValueAsync("player@");
    }

    private void AddUserDataBase2()
    {
        DatabaseReference reffb = FirebaseDatabase.DefaultInstance.RootReference;

        // SetValueAsync replaces whatever the node held with a plain string.
        reffb.Child("Users").Child("User001").SetValueAsync("ffffff");
    }

    private void TempUpdateEvdeto()
    {
        DatabaseReference reffb = FirebaseDatabase.DefaultInstance.GetReference("BestScore");

        JSONObject TestJS = new JSONObject(JSONObject.Type.OBJECT);
        // Builds a nested object, flattens it to string pairs with ToDictionary, and sends them
        // with UpdateChildrenAsync, which changes only the listed keys under "BestScore".
        TestJS.AddField("UserId", "testuser0001");

        JSONObject TestJS2 = new JSONObject(JSONObject.Type.OBJECT);
        TestJS2.AddField("Score", 7777);

        TestJS.AddField("BestScore", TestJS2);

        Dictionary<string, string> d = TestJS.ToDictionary();

        Dictionary<string, object> dictUpdate = new Dictionary<string, object>();

        
        Debug.Log(TestJS.Print(false));

        foreach (KeyValuePair<string, string> entry in d)
        {
            Debug.Log("Key : " + entry.Key + " , Value : " + entry.Value);
            dictUpdate.Add(entry.Key, entry.Value);
        }

        Task task = reffb.UpdateChildrenAsync(dictUpdate);
        // Only the task's final state is logged; a failure is not retried.
        task.ContinueWith(task1 => { Debug.Log(String.Format("OnClickSave::IsCompleted:{0} IsCanceled:{1} IsFaulted:{2}", task1.IsCompleted, task1.IsCanceled, task1.IsFaulted)); });

    }

    public void SetBestScore(JSONObject _js)
    {
        DatabaseReference reffb = FirebaseDatabase.DefaultInstance.RootReference;

        // SetRawJsonValueAsync replaces the whole "BestScore" node with the given JSON text.
        Task task = reffb.Child("BestScore").SetRawJsonValueAsync(_js.ToString());
        task.ContinueWith(task1 => {
            Debug.Log(String.Format("OnClickSave::IsCompleted:{0} IsCanceled:{1} IsFaulted:{2}", task1.IsCompleted, task1.IsCanceled, task1.IsFaulted));
        });

        DatabaseReference _bestscore = FirebaseDatabase.DefaultInstance.GetReference("BestScore");


    }

    public void GetBestScore()
    {
        // Starts three independent reads at once; they can finish in any order, and each only logs
        // what it gets.
        FirebaseDatabase.DefaultInstance.GetReference("BestScore").Child("UserId").GetValueAsync().ContinueWith(task => {
            if (task.IsFaulted || task.IsCanceled) {
                Debug.Log("GetBestScore read failed: " + task.Exception);
                return;
            }
            DataSnapshot mDss = task.Result;

            Debug.Log("mDss1 : " + mDss.Children);
            
            Debug.Log("mDss1 : " + mDss.ChildrenCount);
            Debug.Log("mDss1 : " + mDss.Exists);
            Debug.Log("mDss1 : " + mDss.HasChildren);
            Debug.Log("mDss1 : " + mDss.Key);
            Debug.Log("mDss1 : " + mDss.GetRawJsonValue());


            // These checks only log whether the named children exist under "BestScore/UserId".
            if (mDss.HasChild("UserEvdeto1")) {
                Debug.Log("Has Evdeto1");
            }

            if (mDss.HasChild("UserEvdeto2")) {
                Debug.Log("Has Evdeto2");
            }


        });

        DatabaseReference reffb = FirebaseDatabase.DefaultInstance.RootReference;

        // Reads the entire database from the root.
        reffb.GetValueAsync().ContinueWith(task => {
            if (task.IsFaulted || task.IsCanceled) {
                Debug.Log("GetBestScore read failed: " + task.Exception);
                return;
            }
     
            Debug.Log(task.IsCompleted);

            DataSnapshot mDss = task.Result;

            Debug.Log(mDss.GetRawJsonValue());
        });


        FirebaseDatabase.DefaultInstance.GetReference("BestScore").GetValueAsync().ContinueWith(task => {
            if (task.IsFaulted || task.IsCanceled) {
                Debug.Log("GetBestScore read failed: " + task.Exception);
                return;
            }
            DataSnapshot mDss = task.Result;

            Debug.Log("mDss : " + mDss.Children);

            Debug.Log("mDss : " + mDss.ChildrenCount);
            Debug.Log("mDss : " + mDss.Exists);
            Debug.Log("mDss : " + mDss.HasChildren);
            Debug.Log("mDss : " + mDss.Key);
            Debug.Log("mDss : " + mDss.GetRawJsonValue());

        });

            
    }


}
