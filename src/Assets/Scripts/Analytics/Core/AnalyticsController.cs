/*
 * Hands the game's analytics events to the systems each event names. devtodev events go to the
 * devtodev SDK as custom events with their parameters; Dornero events (the game's own analytics)
 * go to the game server's track operation as {"event": name, "params": {...}}. Adjust and the
 * install tracker have no SDK in the project, so their events are only logged. Real payments go to
 * devtodev as real payments and to the game server as a payment event. The user id given after
 * login is passed on to devtodev and sent with every server event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Analytics.Core
{
    public class AnalyticsController : MonoSingleton<AnalyticsController>
    {
        /// <summary>
        /// These are the keys of the JSON object that SendToGameServer builds, for example
        /// {"event": "push_token", "user": id, "params": {"token": ...}}.
        /// </summary>
        public const string SERVER_EVENT_NAME = "event";
        public const string SERVER_EVENT_PARAMS = "params";
        public const string SERVER_EVENT_USER = "user";

        /// <summary>
        /// UserId stays unset until SetUserID is called; while it is null or empty, server events
        /// are sent without the user field.
        /// </summary>
        public string UserId { get; private set; }

        public string PushToken { get; private set; }

        protected override void Init()
        {
            base.Init();
            // The controller survives scene loads, so UserId and PushToken keep their values for
            // later events.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Each flag is tested separately, so one event can reach several systems, each with its
        /// own filtered parameters. For Type DEVTODEV | DORNERO, a parameter excluded from DORNERO
        /// reaches devtodev but not the server. A null event or Type NONE sends nothing.
        /// </summary>
        public void SendEvent(EventObject eventObject)
        {
            if (eventObject == null)
            {
                return;
            }

            if ((eventObject.Type & AnalytictsType.DEVTODEV) != 0)
            {
                SendToDevToDev(eventObject);
            }
            if ((eventObject.Type & AnalytictsType.DORNERO) != 0)
            {
                SendToGameServer(eventObject.Name, eventObject.Params.For(AnalytictsType.DORNERO));
            }
            if ((eventObject.Type & AnalytictsType.ADJUST) != 0)
            {
                Log("Adjust", eventObject.Name, eventObject.Params.For(AnalytictsType.ADJUST));
            }
            if ((eventObject.Type & AnalytictsType.TRACKER) != 0)
            {
                Log("Tracker", eventObject.Name, eventObject.Params.For(AnalytictsType.TRACKER));
            }
        }

        /// <summary>
        /// devtodev receives the price as a float, with its arguments in transaction, price,
        /// product, currency order. The server gets the double unchanged, and these parameters
        /// bypass EventParams, so no exclusion applies.
        /// </summary>
        public void RealPayment(double price, string currency, string productId, string transactionId)
        {
            global::DevToDev.Analytics.RealPayment(transactionId, (float)price, productId, currency);

            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            parameters.Add(new KeyValuePair<string, object>("price", price));
            parameters.Add(new KeyValuePair<string, object>("currency", currency));
            parameters.Add(new KeyValuePair<string, object>("product_id", productId));
            parameters.Add(new KeyValuePair<string, object>("transaction_id", transactionId));
            SendToGameServer("real_payment", parameters);
        }

        /// <summary>
        /// Setting the id sends nothing by itself; only events sent afterwards carry it.
        /// </summary>
        public void SetUserID(string userId)
        {
            UserId = userId;
            global::DevToDev.Analytics.UserId = userId;
        }

        /// <summary>
        /// The token is sent to the server immediately; without a server connection it is only
        /// logged and not retried later.
        /// </summary>
        public void SetPushToken(string pushToken)
        {
            PushToken = pushToken;
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            parameters.Add(new KeyValuePair<string, object>("token", pushToken));
            SendToGameServer("push_token", parameters);
        }

        private void SendToDevToDev(EventObject eventObject)
        {
            global::DevToDev.CustomEventParams customParams = new global::DevToDev.CustomEventParams();
            foreach (KeyValuePair<string, object> param in eventObject.Params.For(AnalytictsType.DEVTODEV))
            {
                object value = param.Value;
                // Integers up to int size are added as int, long as long, and float or double as
                // double. A bool becomes 1 or 0 (true → 1). Anything else, enums included, is
                // added as its ToString text, and null as an empty string.
                if (value is int || value is short || value is byte)
                {
                    customParams.AddParam(param.Key, Convert.ToInt32(value));
                }
                else if (value is long)
                {
                    customParams.AddParam(param.Key, (long)value);
                }
                else if (value is float || value is double)
                {
                    customParams.AddParam(param.Key, Convert.ToDouble(value));
                }
                else if (value is bool)
                {
                    customParams.AddParam(param.Key, (bool)value ? 1 : 0);
                }
                else
                {
                    customParams.AddParam(param.Key, value == null ? string.Empty : value.ToString());
                }
            }
            global::DevToDev.Analytics.CustomEvent(eventObject.Name, customParams);
        }

        /// <summary>
        /// Tracks the event on the game server while the game has its server connection.
        /// </summary>
        private void SendToGameServer(string eventName, List<KeyValuePair<string, object>> parameters)
        {
            // Without the server instance the event is only logged and then dropped; nothing is
            // queued.
            if (!GameServerAPI.HasInstance)
            {
                Log("Dornero", eventName, parameters);
                return;
            }

            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField(SERVER_EVENT_NAME, eventName);
            if (!string.IsNullOrEmpty(UserId))
            {
                json.AddField(SERVER_EVENT_USER, UserId);
            }
            JSONObject jsonParams = new JSONObject(JSONObject.Type.OBJECT);
            foreach (KeyValuePair<string, object> param in parameters)
            {
                AddJsonField(jsonParams, param.Key, param.Value);
            }
            json.AddField(SERVER_EVENT_PARAMS, jsonParams);
            GameServer.Instance.TrackEvent(json);
        }

        /// <summary>
        /// This matches SendToDevToDev except that float and double become float, so a double price
        /// loses precision beyond about seven significant digits, and bools stay JSON booleans.
        /// </summary>
        private static void AddJsonField(JSONObject json, string key, object value)
        {
            if (value is int || value is short || value is byte)
            {
                json.AddField(key, Convert.ToInt32(value));
            }
            else if (value is long)
            {
                json.AddField(key, (long)value);
            }
            else if (value is float || value is double)
            {
                json.AddField(key, Convert.ToSingle(value));
            }
            else if (value is bool)
            {
                json.AddField(key, (bool)value);
            }
            else
            {
                json.AddField(key, value == null ? string.Empty : value.ToString());
            }
        }

        /// <summary>
        /// Parameters print as key=value joined by ", ", for example "[Dornero] real_payment
        /// price=4.99, currency=USD, ...". A null value prints as "key=".
        /// </summary>
        private static void Log(string system, string eventName, List<KeyValuePair<string, object>> parameters)
        {
            string[] parts = new string[parameters.Count];
            for (int i = 0; i < parameters.Count; i++)
            {
                parts[i] = parameters[i].Key + "=" + parameters[i].Value;
            }
            Debug.Log(string.Format("[{0}] {1} {2}", system, eventName, string.Join(", ", parts)));
        }
    }
}
