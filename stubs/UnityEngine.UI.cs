// Plain stand-in for Unity's UI, event system and scene loading, written for this project from its callers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action calls;

        public void AddListener(Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();

        public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);

        // Only the highlight, and nothing is drawn.
        public void OnSelect(BaseEventData eventData)
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        private void Awake() => current = this;

        // Submit clicks the selected button while it is active, as the input module does.
        private void Update()
        {
            GameObject selected = currentSelectedGameObject;
            if (Input.GetButtonDown("Submit") && selected && selected.activeSelf)
            {
                selected.GetComponent<Button>()?.onClick.Invoke();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pending;

        public static string activeSceneName { get; private set; }

        // The host's builder for each scene name stands in for the scenes in the build settings.
        public static void Register(string sceneName, Action builder) => builders[sceneName] = builder;

        // The scene is loaded at the start of the next frame.
        public static void LoadScene(string sceneName)
        {
            if (builders.ContainsKey(sceneName))
            {
                pending = sceneName;
                return;
            }
            Debug.LogError($"Scene '{sceneName}' couldn't be loaded: it is not registered");
        }

        internal static void Build()
        {
            activeSceneName = pending;
            pending = null;
            builders[activeSceneName]();
        }
    }
}
