// Stands in for the Unity engine's Input System: actions, PlayerInput with its event table, and PlayerInputManager.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            internal object value;

            public T ReadValue<T>() where T : struct
            {
                return (T)value;
            }
        }
    }

    public struct InputUser
    {
        public int index;
    }

    public class PlayerInput : MonoBehaviour
    {
        [Serializable]
        public class ActionEvent
        {
            public string action;
            public Component target;
            public string method;
        }

        public List<ActionEvent> actionEvents = new List<ActionEvent>();
        public InputUser user;

        // Binds an action to a method of a component, as a row of the scene's event table does.
        public void Bind(string action, Action<InputAction.CallbackContext> method)
        {
            actionEvents.Add(new ActionEvent { action = action, target = (Component)method.Target, method = method.Method.Name });
        }

        // Hands the action's value to each bound method; a destroyed target is skipped.
        public void Send(string action, object value)
        {
            foreach (ActionEvent binding in actionEvents.Where(e => e.action == action && e.target).ToArray())
            {
                Engine.Send(binding.target, binding.method, new InputAction.CallbackContext { value = value });
            }
        }
    }

    public class PlayerInputManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        public int maxPlayerCount = -1;
        private bool _joiningDisabled;

        public int playerCount => FindObjectsOfType<PlayerInput>().Length;

        // Instantiates the player prefab with the lowest user index that no active PlayerInput holds,
        // unless maxPlayerCount players (when it is not negative) have joined already.
        public void JoinPlayer()
        {
            if (_joiningDisabled || !gameObject.activeInHierarchy || (maxPlayerCount >= 0 && playerCount >= maxPlayerCount))
            {
                return;
            }
            int index = 0;
            while (FindObjectsOfType<PlayerInput>().Any(p => p.user.index == index))
            {
                index++;
            }
            GameObject player = Instantiate(playerPrefab, playerPrefab.transform.position, Quaternion.identity);
            player.GetComponent<PlayerInput>().user.index = index;
        }

        public void DisableJoining()
        {
            _joiningDisabled = true;
        }
    }
}
