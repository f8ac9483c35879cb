/*
 * Keeps a clock that prefers web-server time over the device clock. Start launches a coroutine
 * that seeds the clock with local time, then, if the device reports reachability, asks a fixed
 * list of hosts in turn for the HTTP Date header and keeps the first answer. internetTime adds the
 * real seconds elapsed since the last seed, so it runs on between refreshes. IsReady turns true
 * when an attempt ends, whether or not a server answered, and reading IsUseInternetTime while it
 * is false and online starts another attempt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using UnityEngine;

public class InternetStatus : MonoSingleton<InternetStatus> {
    bool isReady = false;
    public bool IsReady { get { return isReady; } }
    public bool IsOnline { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

    bool IsUseInternetTime_ = false;
    public bool oldversion;

    public bool IsUseInternetTime {
        get {
            if (!IsUseInternetTime_ && IsOnline) {
                ReInit();
            }
            return IsUseInternetTime_;
        }
    }

    DateTime internetTime_;
    float lastInitTime;

    public DateTime internetTime {
        get {
            // Example: seeded at realtime 5.0 s and read at 65.0 s, the result is the seed plus 60
            // seconds; realtimeSinceStartup ignores time scaling, so the clock does not stall.
            return internetTime_.AddSeconds((Time.realtimeSinceStartup - lastInitTime));
        }
    }

    string[] urlList = {
		"http://www.google.co.jp",
		"http://www.google.com",
		"http://www.microsoft.com",
		"http://www.google.co.uk",
		"http://www.google.co.th",
		"http://www.google.co.id",
		"http://www.google.pl",
		"http://www.google.com.tr",
		"http://www.google.com.au",
		"http://www.google.es",
		"http://www.google.ca",
		"http://www.google.it",
		"http://www.msn.com",
		"http://www.bing.com"
	};

    void Start() {
        ReInit();
    }

    public void ReInit() {
        StartCoroutine(DoReInit());
    }
    IEnumerator DoReInit() {
        // Once server time has been obtained, later calls skip to setting isReady and keep the
        // existing seed.
        if (!IsUseInternetTime_) {
            internetTime_ = DateTime.Now;
            lastInitTime = Time.realtimeSinceStartup;
            isReady = false;
            IsUseInternetTime_ = false;
            yield return null;

            if (IsOnline) {
                // The servers are asked on a worker thread, so frames go on while they answer.
                var freeTimeTask = System.Threading.Tasks.Task.Run(() => FreeServerDateTime);
                yield return new WaitUntil(() => freeTimeTask.IsCompleted);
                var freeTime = freeTimeTask.Result;
                if (freeTime.HasValue) {
                    internetTime_ = freeTime.Value;
                    lastInitTime = Time.realtimeSinceStartup;
                    IsUseInternetTime_ = true;
                }


            }
        }
        isReady = true;
    }

    DateTime? FreeServerDateTime {
        get {

            foreach (var url in urlList) {
                var time = GetServerTime(url);
                if (time.HasValue) {
                    Debug.Log("using Time from " + url);
                    return time;
                }
            }
            return null;

        }
    }

    private DateTime? GetServerTime(string url) {
        try {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            using (WebResponse response = request.GetResponse()) {
                // AssumeUniversal reads the header as UTC, and without AdjustToUniversal the
                // result is local time, the same kind as the DateTime.Now seed.
                return DateTime.ParseExact(response.Headers["date"], "ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
            }
        }
        catch (WebException) {
            return null;
        }
    }

}
