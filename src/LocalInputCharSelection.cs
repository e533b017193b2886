/*
 * Drives one joined player's slot on the character-select screen, keyed by its PlayerInput user
 * index 0–3, which picks which of the four MainMenu slots (portrait, frame, banner, ready flag) it
 * writes to. Start shows the slot, clears its ready flag and assigns a team. Select cycles the
 * portrait while the slot is not ready, A marks it ready and records the pick in
 * MainMenu.characters, and B withdraws readiness. MainMenu polls the four ready flags to run its
 * start countdown. Once it has switched to its loading state, the next A press here calls
 * HideLoadingScreen, which spawns the picked characters and destroys these objects.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class LocalInputCharSelection : MonoBehaviour
{
    [SerializeField]
    private HealthController _healthController;


    [SerializeField]
    private PlayerInput _inputs;
    /// <summary>
    /// Currently highlighted character, kept within 0–3 by the wrap in Select and copied into
    /// MainMenu.characters only when A is pressed.
    /// </summary>
    private int _characterIndex;
    /// <summary>
    /// Backing field for Team; Update reads it directly, so the check there does not run the
    /// setter's recolouring.
    /// </summary>
    private int _team;

    private AudioSource _audio;


    /// <summary>
    /// Setting the team also pushes it to the HealthController and repaints the health bar plus
    /// this slot's frame and banner with the team colour held by CharacterChoice on MainMenu.scene.
    /// Only 1 and 2 have colours; any other value changes the team numbers but leaves every colour
    /// as it was.
    /// </summary>
    public int Team
    {
        get => _team; set
        {
            _team = value;
            _healthController.team = value;
            switch (value)
            {
                case 1:
                    _healthController.healthBar.color =  MainMenu.Instance.scene.GetComponent<CharacterChoice>().team1Color;
                    // The user index chooses which of the four slot frames and banners to paint;
                    // an index outside 0–3 paints none of them.
                    switch (_inputs.user.index)
                    {
                        case 0:
                            MainMenu.Instance.player1Frame.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team1Color;
                            MainMenu.Instance.player1Banner.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team1Color;
                            break;
                        case 1:
                            MainMenu.Instance.player2Frame.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team1Color;
                            MainMenu.Instance.player2Banner.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team1Color;
                            break;
                        case 2:
                            MainMenu.Instance.player3Frame.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team1Color;
                            MainMenu.Instance.player3Banner.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team1Color;
                            break;
                        case 3:
                            MainMenu.Instance.player4Frame.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team1Color;
                            MainMenu.Instance.player4Banner.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team1Color;
                            break;
                    }
                    break;
                case 2:
                    _healthController.healthBar.color =  MainMenu.Instance.scene.GetComponent<CharacterChoice>().team2Color;
                    switch (_inputs.user.index)
                    {
                        case 0:
                            MainMenu.Instance.player1Frame.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team2Color;
                            MainMenu.Instance.player1Banner.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team2Color;
                            break;
                        case 1:
                            MainMenu.Instance.player2Frame.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team2Color;
                            MainMenu.Instance.player2Banner.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team2Color;
                            break;
                        case 2:
                            MainMenu.Instance.player3Frame.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team2Color;
                            MainMenu.Instance.player3Banner.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team2Color;
                            break;
                        case 3:
                            MainMenu.Instance.player4Frame.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team2Color;
                            MainMenu.Instance.player4Banner.color = MainMenu.Instance.scene.GetComponent<CharacterChoice>().team2Color;
                            break;
                    }
                    break;
            }
        }
    }

    private void Start()
    {
        // Joining plays a random click; Random.Range with int bounds excludes the upper bound, so
        // any clip from 0 to Count-1 can be picked.
        _audio = GetComponent<AudioSource>();
        _audio.clip = MainMenu.Instance.clickSound[Random.Range(0, MainMenu.Instance.clickSound.Count)];
        _audio.Play();
        
        // The highlighted character starts at the slot number, so slot 2 opens on character 2
        // rather than every player opening on character 0.
        _characterIndex = _inputs.user.index;
        // Slot 0 starts on team 1 and slots 1 to 3 on team 2; Update later moves slot 1 over once
        // a third player has joined.
        switch (_inputs.user.index)
        {
            case 0:
                // Slots 0 and 1 hide their disconnected placeholders, player1Disconnected and
                // player2Disconnected.
                MainMenu.Instance.player1Disconnected.SetActive(false);
                MainMenu.Instance.player1.SetActive(true);
                // Clearing the ready flag through the MainMenu setter also resets the slot's "Not
                // ready" label and hides its ready banner.
                MainMenu.Instance.IsReadyP1 = false;
                Team = 1;
                break;
            case 1:
                MainMenu.Instance.player2Disconnected.SetActive(false);
                MainMenu.Instance.player2.SetActive(true);
                MainMenu.Instance.IsReadyP2 = false;
                Team = 2;
                break;
            case 2:
                MainMenu.Instance.player3.SetActive(true);
                MainMenu.Instance.IsReadyP3 = false;
                Team = 2;
                break;
            case 3:
                MainMenu.Instance.player4.SetActive(true);
                MainMenu.Instance.IsReadyP4 = false;
                Team = 2;
                break;
        }
    }

    private void Update()
    {
        // Rebalances teams once three or more players are in: slot 1 switches to team 1, giving
        // slots 0 and 1 against 2 and 3 with four players, or 0 and 1 against 2 with three. With
        // two players it stays 0 against 1. The _team check makes the setter run once rather than
        // every frame.
        if(_inputs.user.index == 1 && _team == 2 && MainMenu.Instance.charSelectInputManager.playerCount >= 3)
        {
            Team = 1;
        }
    }

    /// <summary>
    /// Bound to the confirm button; a value of exactly 1 means fully pressed, so releases and
    /// partial values are ignored.
    /// </summary>
    public void A(InputAction.CallbackContext ctx)
    {
        if (ctx.ReadValue<float>() == 1)
        {
            switch (_inputs.user.index)
            {
                case 0:
                    // The click plays only on the change from not ready to ready, so repeated
                    // presses stay silent; the _audio check skips the sound when there is no
                    // AudioSource.
                    if (_audio && !MainMenu.Instance.IsReadyP1)
                    {
                        _audio.clip = MainMenu.Instance.clickSound[Random.Range(0, MainMenu.Instance.clickSound.Count)];
                        _audio.Play();
                    }
                    MainMenu.Instance.IsReadyP1 = true;
                    break;
                case 1:
                    if (_audio && !MainMenu.Instance.IsReadyP2)
                    {
                        _audio.clip = MainMenu.Instance.clickSound[Random.Range(0, MainMenu.Instance.clickSound.Count)];
                        _audio.Play();
                    }
                    MainMenu.Instance.IsReadyP2 = true;
                    break;
                case 2:
                    if (_audio && !MainMenu.Instance.IsReadyP3)
                    {
                        _audio.clip = MainMenu.Instance.clickSound[Random.Range(0, MainMenu.Instance.clickSound.Count)];
                        _audio.Play();
                    }
                    MainMenu.Instance.IsReadyP3 = true;
                    break;
                case 3:
                    if (_audio && !MainMenu.Instance.IsReadyP4)
                    {
                        _audio.clip = MainMenu.Instance.clickSound[Random.Range(0, MainMenu.Instance.clickSound.Count)];
                        _audio.Play();
                    }
                    MainMenu.Instance.IsReadyP4 = true;
                    break;
                default:

                    break;
            }
            // Stores this slot's pick at its user index in the four-entry list MainMenu fills in
            // Start, overwriting any earlier pick.
            MainMenu.Instance.characters[_inputs.user.index] = _characterIndex;
            // During selection this does nothing, because HideLoadingScreen acts only when
            // MainMenu.index is 3; after the countdown has shown the loading screen, this press is
            // what starts the match.
            MainMenu.Instance.HideLoadingScreen();
        }
    }

    /// <summary>
    /// Bound to the back button and mirrors A: it clears this slot's ready flag and plays a click
    /// only if the flag was set. Losing readiness also makes MainMenu hide and reset its start
    /// countdown.
    /// </summary>
    public void B(InputAction.CallbackContext ctx)
    {
        if (ctx.ReadValue<float>() == 1)
        {
            switch (_inputs.user.index)
            {
                case 0:
                    if (_audio && MainMenu.Instance.IsReadyP1)
                    {
                        _audio.clip = MainMenu.Instance.clickSound[Random.Range(0, MainMenu.Instance.clickSound.Count)];
                        _audio.Play();
                    }
                    MainMenu.Instance.IsReadyP1 = false;
                    break;
                case 1:
                    if (_audio && MainMenu.Instance.IsReadyP2)
                    {
                        _audio.clip = MainMenu.Instance.clickSound[Random.Range(0, MainMenu.Instance.clickSound.Count)];
                        _audio.Play();
                    }
                    MainMenu.Instance.IsReadyP2 = false;
                    break;
                case 2:
                    if (_audio && MainMenu.Instance.IsReadyP3)
                    {
                        _audio.clip = MainMenu.Instance.clickSound[Random.Range(0, MainMenu.Instance.clickSound.Count)];
                        _audio.Play();
                    }
                    MainMenu.Instance.IsReadyP3 = false;
                    break;
                case 3:
                    if (_audio && MainMenu.Instance.IsReadyP4)
                    {
                        _audio.clip = MainMenu.Instance.clickSound[Random.Range(0, MainMenu.Instance.clickSound.Count)];
                        _audio.Play();
                    }
                    MainMenu.Instance.IsReadyP4 = false;
                    break;
                default:

                    break;
            }
        }
    }

    /// <summary>
    /// Bound to the horizontal selection axis; a ready slot is locked, so its pick cannot change
    /// after A until B is pressed.
    /// </summary>
    public void Select(InputAction.CallbackContext ctx) 
    {
        bool isReady = false;
        switch (_inputs.user.index)
        {
            case 0:
                isReady = MainMenu.Instance.IsReadyP1;
                break;
            case 1:
                isReady = MainMenu.Instance.IsReadyP2;
                break;
            case 2:
                isReady = MainMenu.Instance.IsReadyP3;
                break;
            case 3:
                isReady = MainMenu.Instance.IsReadyP4;
                break;
            default:

                break;
        }
        if (!isReady)
        {
            float axis = ctx.ReadValue<float>();
            // Only a full deflection steps the choice: 1 or more moves forward, -1 or less moves
            // back, anything between leaves it unchanged.
            if (axis >= 1)
            {
                _characterIndex++;
                _audio.clip = MainMenu.Instance.selectionSound[Random.Range(0, MainMenu.Instance.selectionSound.Count)];
                _audio.Play();
            }
            else if (axis <= -1)
            {
                _characterIndex--;
                _audio.clip = MainMenu.Instance.selectionSound[Random.Range(0, MainMenu.Instance.selectionSound.Count)];
                _audio.Play();
            }
            // Wraps over four characters: from 3 a step forward gives 4, which becomes 0; from 0 a
            // step back gives -1, which becomes 3. characterList must therefore hold at least four
            // entries.
            if (_characterIndex >= 4)
            {
                _characterIndex = 0;
            }
            else if (_characterIndex < 0)
            {
                _characterIndex = 3;
            }
                
            // The portrait and background are refreshed on every call while not ready, including
            // callbacks with a neutral axis.
            switch (_inputs.user.index)
            {
                case 0:
                    MainMenu.Instance.player1Image.sprite = MainMenu.Instance.characterList[_characterIndex].image;
                    MainMenu.Instance.player1Background.color = MainMenu.Instance.characterList[_characterIndex].backgroundColor;
                    break;
                case 1:
                    MainMenu.Instance.player2Image.sprite = MainMenu.Instance.characterList[_characterIndex].image;
                    MainMenu.Instance.player2Background.color = MainMenu.Instance.characterList[_characterIndex].backgroundColor;
                    break;
                case 2:
                    MainMenu.Instance.player3Image.sprite = MainMenu.Instance.characterList[_characterIndex].image;
                    MainMenu.Instance.player3Background.color = MainMenu.Instance.characterList[_characterIndex].backgroundColor;
                    break;
                case 3:
                    MainMenu.Instance.player4Image.sprite = MainMenu.Instance.characterList[_characterIndex].image;
                    MainMenu.Instance.player4Background.color = MainMenu.Instance.characterList[_characterIndex].backgroundColor;
                    break;
                default:

                    break;
            }
        }
    }

}
