/*
 * Keeps one lazily created manager that maps event names to UnityEvents, so code can subscribe to,
 * unsubscribe from and fire events without arguments by string name, without holding references to
 * each other. LANRIDOREvent supplies the shared name strings. Every static method goes through
 * Instance, so the first call to any of them creates the dictionary. All listeners for a name
 * share one UnityEvent, created on the first subscription, and the shown methods never remove that
 * entry again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace BraroLia
{
    //Обертака для имен событий
    public class LANRIDOREvent
    {
        //Отсутствие денег
        public static string NO_MONEY = "no_money";
        public static string CLOUD_LOAD_START = "cloud_load_start";
        public static string CLOUD_LOADED = "cloud_loaded";
        public static string BUY = "buy";
        public static string UPDATE_GUI = "update_gui";
    }

    //Менеджер для регистрации, снятия и вызова событий.
    public class LANRIDOREventManager
    {
        /// <summary>
        /// Instance only builds a manager while this is null, so assigning it replaces the
        /// dictionary that every static method below uses.
        /// </summary>
        public static LANRIDOREventManager instance;
        private readonly Dictionary<string, UnityEvent> eventDictionary;

        private LANRIDOREventManager()
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }

        public static LANRIDOREventManager Instance
        {
            get
            {
                return instance ?? (instance = new LANRIDOREventManager());
            }
        }

        /// <summary>
        /// Добавление слушателя события
        /// </summary>
        /// <param name="eventName">Имя события.</param>
        /// <param name="listener">Слушатель.</param>
        public static void AddEventListener(string eventName, UnityAction listener)
        {
            UnityEvent thisEvent = null;
            // The first subscription to a name creates its UnityEvent, and later subscriptions add
            // to that same event.
            if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.AddListener(listener);
            }
            else
            {
                thisEvent = new UnityEvent();
                thisEvent.AddListener(listener);
                Instance.eventDictionary.Add(eventName, thisEvent);
            }

        }

        /// <summary>
        /// Отписка от события.
        /// </summary>
        /// <param name="eventName">Имя события.</param>
        /// <param name="listener">Слушатель.</param>
        public static void RemoveEventListener(string eventName, UnityAction listener)
        {
            UnityEvent thisEvent = null;
            // Names that were never subscribed to are ignored.
            if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.RemoveListener(listener);
            }
        }

        /// <summary>
        /// Вызов события без парамметров
        /// </summary>
        /// <param name="eventName">Имя события.</param>
        public static void TriggerEvent(string eventName)
        {
            UnityEvent thisEvent = null;
            // Firing a name nobody subscribed to does nothing, and the listeners run before
            // TriggerEvent returns.
            if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.Invoke();
            }
        }
    }
}
