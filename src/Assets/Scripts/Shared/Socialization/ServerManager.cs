/*
 * Sends the game's HTTP calls to the score server through BestHTTP and turns the score-table reply
 * into a dictionary. Each public method logs the request URL, builds an HTTPRequest from a URL
 * assembled by ServerConstants, attaches a callback and calls Send, so it returns before any reply
 * arrives. Most callbacks only log the response; GetScoreTable also passes the reply to
 * parseRecordsTable, which hands the caller a map from Facebook id to score. The class keeps no
 * fields; everything shared is read from ServerConstants, FacebookManager and Scorer at the moment
 * a URL or reply is built.
 */
using BestHTTP;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Assets.Scripts.Shared.Socialization;
using System.Linq;

using UnityEngine.UI;

namespace Assets.Scripts.Shared.Socialization
{
    public class ServerManager : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Registers this device: the request URL ends with the MD5 hash of the device identifier,
        /// and the reply is only logged.
        /// </summary>
        public static void RegisterUser()
        {
            printRequest(ServerConstants.REGISTER_USER_REQUEST);
            HTTPRequest registerUserRequest = new HTTPRequest(new System.Uri(ServerConstants.REGISTER_USER_REQUEST), HTTPMethods.Get, new OnRequestFinishedDelegate((req, resp) =>
            {
                logResponse(req, resp);
            }));
            registerUserRequest.Send();
        }

        /// <summary>
        /// Any exception thrown while deserializing the reply body is caught and reported with a
        /// log line rather than passed on.
        /// </summary>
        static void updateUser(HTTPResponse resp)
        {
            try
            {
                var data = Json.Deserialize(resp.DataAsText) as Dictionary<string, object>;
            }
            catch (System.Exception)
            {
                UnityEngine.Debug.Log("Error parsing playerInfo from server");
            }
        }

        /// <summary>
        /// UPDATE_USER_REQUEST is read when this runs, so the URL carries whatever name, Facebook
        /// id, email and photo link the player info holds at that moment.
        /// </summary>
        public static void UpdateUser()
        {
            printRequest(ServerConstants.UPDATE_USER_REQUEST);
            HTTPRequest updateUserRequest = new HTTPRequest(new System.Uri(ServerConstants.UPDATE_USER_REQUEST), HTTPMethods.Get, new OnRequestFinishedDelegate((req, resp) =>
            {
                logResponse(req, resp);
            }));
            updateUserRequest.Send();
        }

        /// <summary>
        /// The URL is built at call time from GameController's current level and
        /// Scorer.PlayerScore, so a current level must be set when this is called.
        /// </summary>
        public static void SaveUserScore()
        {
            printRequest("SaveUserScore "+ServerConstants.SAVE_USER_SCORE_REQUEST);
            HTTPRequest saveUserScoreRequest = new HTTPRequest(new System.Uri(ServerConstants.SAVE_USER_SCORE_REQUEST), HTTPMethods.Get, new OnRequestFinishedDelegate((req, resp) =>
            {
                logResponse(req, resp);
            }));
            saveUserScoreRequest.Send();
        }

        /// <summary>
        /// The friend id list from FacebookManager.GetFriendsFids goes in the friends query
        /// parameter.
        /// </summary>
        public static void UpdateUserFriendship()
        {
            printRequest(ServerConstants.UPDATE_FRIENDSHIP_REQUEST);
            HTTPRequest updateUserFriendshipRequest = new HTTPRequest(new System.Uri(ServerConstants.UPDATE_FRIENDSHIP_REQUEST), HTTPMethods.Get, new OnRequestFinishedDelegate((req, resp) =>
            {
                logResponse(req, resp);
            }));
            updateUserFriendshipRequest.Send();
        }

        /// <summary>
        /// Posts Message as the form field seq to SERVER_HOST on port 8085, not to the game server
        /// URL that the other calls use.
        /// </summary>
        public static void SendContent(string Message)
        {
            try
            {
                UnityEngine.Debug.Log("MESSAGE = " + Message);
                HTTPRequest requestAddContent = new HTTPRequest(new System.Uri("http://" + ServerConstants.SERVER_HOST + ":8085/lick/save"), HTTPMethods.Post, new OnRequestFinishedDelegate((req, resp) =>
                {

                    logResponse(req, resp);
                }));
                requestAddContent.AddField("seq", Message);
                requestAddContent.Send();
            }
            catch (Exception ex)
            {
                // Exceptions from building or sending the request, such as an invalid Uri, are
                // logged here instead of reaching the caller.
                UnityEngine.Debug.LogException(ex);
            }
        }

        /// <summary>
        /// OnPlayerScoresLoaded runs from the request callback once the reply arrives, and it gets
        /// an empty dictionary when the request fails.
        /// </summary>
        public static void GetScoreTable(Action<Dictionary<string, int>> OnPlayerScoresLoaded)
        {
            printRequest(ServerConstants.GET_SCORE_TABLE_REQUEST);
            HTTPRequest recordsTableRequest = new HTTPRequest(new Uri(ServerConstants.GET_SCORE_TABLE_REQUEST), HTTPMethods.Get, new OnRequestFinishedDelegate((req, resp) =>
            {
                logResponse(req, resp);
                parseRecordsTable(resp, OnPlayerScoresLoaded);
            }));
            recordsTableRequest.Send();
        }

        static void parseRecordsTable(HTTPResponse response, Action<Dictionary<string, int>> OnPlayerScoresLoaded)
        {
            Dictionary<string, int> scores = new Dictionary<string, int>();
            // With no response, a status other than 200 or an empty body, the callback is still
            // invoked with an empty dictionary, so callers are answered either way.
            if (response == null || response.StatusCode != 200 || string.IsNullOrEmpty(response.DataAsText))
            {
                OnPlayerScoresLoaded.CallAction(scores);
                return;
            }
            try
            {
                // If the body is not a JSON array, recordsTable is null and the foreach throws;
                // the outer catch logs it and the callback still runs below.
                var recordsTable = Json.Deserialize(response.DataAsText) as List<object>;

                foreach (var record in recordsTable)
                {
                    // Each record has its own try, so a record with a missing key, a non-numeric
                    // score or an fbId already added (Dictionary.Add throws on duplicates) is
                    // skipped without losing the others.
                    try
                    {
                        var recordInfo = record as Dictionary<string, object>;
                        var recordFbId = recordInfo["fbId"] as string;
                        var recordScore = Convert.ToInt32(recordInfo["score"]);
                        // For the local player's own row, a server score of 0 or one below the
                        // local score is replaced: server 120 with local 150 gives 150, while
                        // server 200 with local 150 keeps 200.
                        if (recordFbId == FacebookManager.PlayerFbId)
                        {
                            if (recordScore == 0 || recordScore < Scorer.PlayerScore)
                            {
                                recordScore = Scorer.PlayerScore;
                            }
                        }

                        scores.Add(recordFbId, recordScore);

                    }
                    catch { }
                }
            }
            catch (Exception)
            {
                UnityEngine.Debug.Log("Can't parse records table");
            }

            OnPlayerScoresLoaded.CallAction(scores);
        }

        /// <summary>
        /// Green rich-text tags mark requests in the Unity console; printResponse uses lime for
        /// replies.
        /// </summary>
        static void printRequest(string request)
        {
            UnityEngine.Debug.Log("<color=green> " + request + "</color>");
        }

        static void printResponse(string response)
        {
            UnityEngine.Debug.Log("<color=lime> " + response + "</color>");
        }

        static void logResponse(HTTPRequest request, HTTPResponse response)
        {
            // Logging is skipped when either side is null, such as a request that ended without a
            // response.
            if (request == null || response == null)
            {
                return;
            }
            printResponse("Request= " + request.Uri + " resp status= " + response.StatusCode + " resp msg= " + response.Message + " resp data= " + response.DataAsText);
        }
    }
}
