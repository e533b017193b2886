/*
 * Runs the title menu, the character-select countdown and the hand-off into the match, using index
 * as a screen state: 0 main buttons, 1 credits, 2 character select, 3 loading screen. A on the
 * main buttons opens character select, where each LocalInputCharSelection writes its slot's ready
 * flag and pick into this object. Update counts down while every joined player is ready, for two
 * to four players, and at zero shows the loading screen and sets index to 3. The next player A
 * press then calls HideLoadingScreen, which spawns the picked characters, fills the Score teams
 * and deactivates the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    private static MainMenu _instance;
    /// <summary>
    /// Searches the scene on every access rather than reusing _instance, logging an error and
    /// returning null when there is no MainMenu or more than one. FindObjectsOfType skips inactive
    /// objects, so once HideLoadingScreen deactivates this GameObject the property returns null.
    /// </summary>
    public static MainMenu Instance
    {
        get
        {
            MainMenu[] instances = FindObjectsOfType<MainMenu>();

            if (instances.Length == 0)
            {
                Debug.LogError("There are no MainMenu running in the scene, please add one");
                return null;
            }
            else if (instances.Length > 1)
            {
                Debug.LogError("There are more than one MainMenu running in the scene, please keep only one");
                return null;
            }
            else
            {
                _instance = instances[0];
                return _instance;
            }
        }
    }

    /// <summary>
    /// One entry of characterList: the portrait sprite and background tint a slot shows while this
    /// character is highlighted.
    /// </summary>
    [System.Serializable]
    public class CharacterSelectionPanel
    {
        public Sprite image;
        public Color backgroundColor = Color.white;
    }



    [Header("Navigation")]
    [SerializeField]
    private GameObject _buttons;
    [SerializeField]
    private GameObject _credits;

    [SerializeField]
    private GameObject _charSelect;
    [SerializeField]
    private GameObject _loadingScreen;
    [SerializeField]
    private GameObject _victoryScreen;
    public GameObject scene;

    public GameObject sharedInputManager;

    /// <summary>
    /// Screen state read by the button handlers; B also handles 4 by quitting.
    /// </summary>
    public int index;

    /// <summary>
    /// Set when the countdown reaches zero, so the ready check and countdown stop after a single
    /// hand-off.
    /// </summary>
    private bool _ingame = false;

    [Header("Character Selection")]
    public PlayerInputManager charSelectInputManager;

    public GameObject player1Disconnected;
    public GameObject player2Disconnected;

    public GameObject player1;
    public Image player1Image;
    public Image player1Background;
    [SerializeField]
    private TextMeshProUGUI _readyP1;
    /// <summary>
    /// Setting the flag also updates the slot's label text and ready banner; slots 2 to 4 repeat
    /// the same pattern.
    /// </summary>
    public bool IsReadyP1 { 
        get => _isReadyP1; 
        set {
            _isReadyP1 = value;
            if (_isReadyP1)
            {
                _readyP1.text = "Ready";
                readyBannerP1.SetActive(true);
            }
            else
            {
                _readyP1.text = "Not ready";
                readyBannerP1.SetActive(false);
            }
        } 
    }
    private bool _isReadyP1 = false;
    public GameObject readyBannerP1;
    public Image player1Frame;
    public Image player1Banner;


    public GameObject player2;
    public Image player2Image;
    public Image player2Background;
    [SerializeField]
    private TextMeshProUGUI _readyP2;
    public bool IsReadyP2
    {
        get => _isReadyP2;
        set
        {
            _isReadyP2 = value;
            if (_isReadyP2)
            {
                _readyP2.text = "Ready";
                readyBannerP2.SetActive(true);
            }
            else
            {
                _readyP2.text = "Not ready";
                readyBannerP2.SetActive(false);
            }
        }
    }
    private bool _isReadyP2 = false;
    public GameObject readyBannerP2;
    public Image player2Frame;
    public Image player2Banner;

    public GameObject player3;
    public Image player3Image;
    public Image player3Background;
    [SerializeField]
    private TextMeshProUGUI _readyP3;
    public bool IsReadyP3
    {
        get => _isReadyP3;
        set
        {
            _isReadyP3 = value;
            if (_isReadyP3)
            {
                _readyP3.text = "Ready";
                readyBannerP3.SetActive(true);
            }
            else
            {
                _readyP3.text = "Not ready";
                readyBannerP3.SetActive(false);
            }
        }
    }
    private bool _isReadyP3 = false;
    public GameObject readyBannerP3;
    public Image player3Frame;
    public Image player3Banner;

    public GameObject player4;
    public Image player4Image;
    public Image player4Background;
    [SerializeField]
    private TextMeshProUGUI _readyP4;
    public bool IsReadyP4
    {
        get => _isReadyP4;
        set
        {
            _isReadyP4 = value;
            if (_isReadyP4)
            {
                _readyP4.text = "Ready";
                readyBannerP4.SetActive(true);
            }
            else
            {
                _readyP4.text = "Not ready";
                readyBannerP4.SetActive(false);
            }
        }
    }
    private bool _isReadyP4 = false;
    public GameObject readyBannerP4;
    public Image player4Frame;
    public Image player4Banner;

    public List<CharacterSelectionPanel> characterList = new List<CharacterSelectionPanel>();
    /// <summary>
    /// Countdown length in seconds; _currentStartCountdown equals it whenever no countdown is
    /// running, which is what the reset branch in Update tests.
    /// </summary>
    private float _startCountdown = 5;
    private float _currentStartCountdown;
    [SerializeField]
    private GameObject _banner;
    [SerializeField]
    private TextMeshProUGUI _countdown;

    /// <summary>
    /// Character pick per user index, filled with four zeros in Start and written by
    /// LocalInputCharSelection.A.
    /// </summary>
    public List<int> characters = new List<int>();
    /// <summary>
    /// Player count captured in HideLoadingScreen and passed to CharacterChoice.
    /// </summary>
    private int playerCount = 0;

    [Header("Sound")]
    [SerializeField]
    private Music _music;
    [SerializeField]
    private GameObject _countdownSound;
    [SerializeField]
    private AudioSource _clickSource;


    public List<AudioClip> selectionSound = new List<AudioClip>();
    public List<AudioClip> clickSound = new List<AudioClip>();

    private void Start()
    {
        _currentStartCountdown = _startCountdown;
        // Four zero entries let slots 0–3 be assigned by index; a slot that never presses A keeps
        // character 0.
        for(int i = 0; i < 4; i++)
        {
            characters.Add(0);
        }
    }

    private void Update()
    {
        if (!_ingame)
        {
            // The countdown needs at least two joined players, all of them ready; with one player,
            // or any checked slot not ready, it does not run. Only the first playerCount flags are
            // checked.
            if((charSelectInputManager.playerCount == 2 && IsReadyP1 && IsReadyP2) || (charSelectInputManager.playerCount == 3 && IsReadyP1 && IsReadyP2 && IsReadyP3) || (charSelectInputManager.playerCount == 4 && IsReadyP1 && IsReadyP2 && IsReadyP3 && IsReadyP4))
            {
                _currentStartCountdown -= Time.deltaTime;
                // Shows the whole seconds left, rounded up: 4.2 s displays 5 and 0.3 s displays 1.
                _countdown.text = Mathf.CeilToInt(_currentStartCountdown).ToString();
                _banner.SetActive(true);
   
                // The countdown sound object is enabled when 3 seconds or less remain, and disabled
                // again when the countdown is reset.
                if(!_countdownSound.activeInHierarchy && _currentStartCountdown <= 3)
                {
                    _countdownSound.SetActive(true);
                }
            }
            else if(_currentStartCountdown != _startCountdown)
            {
                // Reached only after a countdown had started and readiness was lost: it hides the
                // banner, stops the sound and restores the full 5 s, so the next start counts from
                // 5 again.
                _banner.SetActive(false);
                _countdownSound.SetActive(false);
                _currentStartCountdown = _startCountdown;
            }

            // Reaching zero swaps to the loading screen once; _ingame then stops the ready check
            // and countdown on later frames.
            if(_currentStartCountdown <= 0)
            {
                ShowLoadingScreen();
                _ingame = true;
            }
        }
    }

    /// <summary>
    /// Coroutine that destroys the selection objects, shows the loading screen and spawns the
    /// picked characters; the int Random.Range excludes 5, so the wait is 3 or 4 whole seconds.
    /// </summary>
    IEnumerator LoadGame()
    {
        int playerCount = charSelectInputManager.playerCount;
        foreach (LocalInputCharSelection input in FindObjectsOfType<LocalInputCharSelection>())
        {
            Destroy(input.gameObject);
        }

        _charSelect.SetActive(false);
        _loadingScreen.SetActive(true);

        yield return new WaitForSeconds(Random.Range(3,5));

        _loadingScreen.SetActive(false);

        scene.GetComponent<CharacterChoice>().characters = characters;
        scene.GetComponent<CharacterChoice>().PlayerCount = playerCount;

        foreach (MovementController movementController in FindObjectsOfType<MovementController>())
        {
            movementController.BlockInputs = false;
        }

        for (int i = 0; i < Spawner.Instance.livePlayers.Count; i++)
        {
            int chosenCharacter = scene.GetComponent<CharacterChoice>().characters[i];
            GameObject createdChar = Instantiate(scene.GetComponent<CharacterChoice>().charactersObjects[chosenCharacter],Spawner.Instance.livePlayers[i].transform);
            createdChar.GetComponentInParent<MovementController>().anim = createdChar.GetComponent<Animator>();
        }

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves to state 3 and hides the selection UI and ready banners; it only shows the loading
    /// screen and spawns nothing, leaving the match start to HideLoadingScreen.
    /// </summary>
    private void ShowLoadingScreen()
    {
        index = 3;
        readyBannerP1.SetActive(false);
        readyBannerP2.SetActive(false);
        readyBannerP3.SetActive(false);
        readyBannerP4.SetActive(false);
        _banner.SetActive(false);
        _charSelect.SetActive(false);
        _loadingScreen.SetActive(true);

    }

    /// <summary>
    /// Starts the match, but only in state 3; calls from player A presses in earlier states are
    /// ignored.
    /// </summary>
    public void HideLoadingScreen()
    {
        if(index == 3)
        {
            playerCount = charSelectInputManager.playerCount;
            // Destroy takes effect at the end of the frame, so the LocalInputCharSelection whose A
            // press called this still finishes its callback.
            foreach (LocalInputCharSelection input in FindObjectsOfType<LocalInputCharSelection>())
            {
                Destroy(input.gameObject);
            }

            _loadingScreen.SetActive(false);

            scene.GetComponent<CharacterChoice>().characters = characters;
            scene.GetComponent<CharacterChoice>().PlayerCount = playerCount;

            foreach (MovementController movementController in FindObjectsOfType<MovementController>())
            {
                movementController.BlockInputs = false;
            }

            // The i-th live player from Spawner gets the model for characters[i], instantiated as
            // its child; the model's Animator is handed to the parent MovementController, whose
            // Animate and flying code use it.
            for (int i = 0; i < Spawner.Instance.livePlayers.Count; i++)
            {
                int chosenCharacter = scene.GetComponent<CharacterChoice>().characters[i];
                GameObject createdChar = Instantiate(scene.GetComponent<CharacterChoice>().charactersObjects[chosenCharacter], Spawner.Instance.livePlayers[i].transform);
                createdChar.GetComponentInParent<MovementController>().anim = createdChar.GetComponent<Animator>();
                // Players are filed into Score by the team on their HealthController, which
                // LocalInputCharSelection.Team set; a team other than 1 or 2 goes into neither
                // list.
                if (createdChar.GetComponentInParent<HealthController>().team == 1)
                {
                    Score.Instance.team1.Add(createdChar.GetComponentInParent<HealthController>().gameObject);
                }
                else if (createdChar.GetComponentInParent<HealthController>().team == 2)
                {
                    Score.Instance.team2.Add(createdChar.GetComponentInParent<HealthController>().gameObject);
                }
            }

            this.gameObject.SetActive(false);
            // Starts the lead track's fade-in; Music ignores the request if the lead already has
            // some volume.
            _music.UnmuteLead();
        }
    }

    /// <summary>
    /// Random.Range(0, 0) returns 0, so an empty clickSound list throws when it is indexed.
    /// </summary>
    private void PlayClickSound()
    {
        _clickSource.clip = clickSound[Random.Range(0, clickSound.Count)];
        _clickSource.Play();
    }


    /// <summary>
    /// From state 0 only: disables the shared menu input manager, activates the character-select
    /// panel and the scene object, and moves to state 2.
    /// </summary>
    public void A(InputAction.CallbackContext ctx)
    {
        if (ctx.ReadValue<float>() == 1 && index == 0)
        {
            PlayClickSound();

            _buttons.SetActive(false);
            sharedInputManager.SetActive(false);
            _charSelect.SetActive(true);
            scene.SetActive(true);
            index = 2;
        }
    }
    /// <summary>
    /// From state 0 only, shows the credits and moves to state 1; B returns from there.
    /// </summary>
    public void X(InputAction.CallbackContext ctx)
    {
        if (ctx.ReadValue<float>() == 1 && index == 0)
        {
            PlayClickSound();
            _buttons.SetActive(false);
            _credits.SetActive(true);
            index = 1;
        }
    }
    /// <summary>
    /// Quits from the main buttons or from state 4, returns from credits to the main buttons, and
    /// does nothing during character select or loading.
    /// </summary>
    public void B(InputAction.CallbackContext ctx)
    {
        if (ctx.ReadValue<float>() == 1)
        {
            switch (index)
            {
                case 0:
                    PlayClickSound();
                    Quit();
                    break;
                case 1:
                    PlayClickSound();
                    _buttons.SetActive(true);
                    _credits.SetActive(false);
                    index = 0;
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    Quit();
                    break;
            }
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
}
