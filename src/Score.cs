/*
 * Tracks per-team scores for a match and, once a team's points reach the number of players on the
 * other team, leaves the match for the main menu and fills in a victory screen. Add is the entry
 * point: it raises team1Score or team2Score and passes the team that just scored to
 * OpenVictoryPanel. OpenVictoryPanel colours the winner and loser backgrounds from CharacterChoice
 * and shows a second portrait slot only for teams of two or more. It picks each portrait from
 * MainMenu.Instance.characterList according to which element ability controller the player
 * carries. It then destroys the players' ability objects, empties both team lists and reactivates
 * the menu's shared input manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    /// <summary>
    /// Written by the Instance getter but never read by it, so every access to Instance scans the
    /// scene again.
    /// </summary>
    private static Score _instance;

    /// <summary>
    /// Player objects on each side. Add compares each team's score with the size of the opposing
    /// list, and OpenVictoryPanel reads these lists for portraits before destroying the ability
    /// objects and clearing both lists.
    /// </summary>
    public List<GameObject> team1 = new List<GameObject>();
    public List<GameObject> team2 = new List<GameObject>();

    [SerializeField] private MainMenu _mainMenu;
    /// <summary>
    /// Point totals that Add changes only by the amount it is given.
    /// </summary>
    public int team1Score = 0;
    public int team2Score = 0;
    /// <summary>
    /// Fetched in Start from this same GameObject. OpenVictoryPanel reads its team colours, so
    /// Start must have run before a victory is declared.
    /// </summary>
    private CharacterChoice _characterChoice;
    /// <summary>
    /// Victory UI assigned in the Inspector. The parent of each P2 background acts as the
    /// second-player slot that is shown or hidden by team size.
    /// </summary>
    [SerializeField] private GameObject _victoryPanel;
    [SerializeField] private Image _victoryBackground;
    [SerializeField] private Image _losingBackground;
    [SerializeField] private Image _victorP1Background;
    [SerializeField] private Image _victorP1Image;
    [SerializeField] private Image _victorP2Background;
    [SerializeField] private Image _victorP2Image;
    [SerializeField] private Image _loserP1Background;
    [SerializeField] private Image _loserP1Image;
    [SerializeField] private Image _loserP2Background;
    [SerializeField] private Image _loserP2Image;

    /// <summary>
    /// Searches with FindObjectsOfType on every access instead of returning a cached value. Callers
    /// get null and an error log when there is no Score or more than one. FindObjectsOfType skips
    /// inactive objects, so after OpenVictoryPanel deactivates this GameObject the lookup finds no
    /// Score.
    /// </summary>
    public static Score Instance
    {
        get
        {
            var instances = FindObjectsOfType<Score>();
            if (instances.Length == 0)
            {
                Debug.LogError("There are no Score running in the scene, please add one");
                return null;
            }
            else if (instances.Length > 1)
            {
                Debug.LogError("There are more than one Score running in the scene, please keep only one");
                return null;
            }

            _instance = instances[0];
            return _instance;
        }
    }

    /// <summary>
    /// Unity only calls Start while the GameObject is active, and OpenVictoryPanel depends on the
    /// reference set here.
    /// </summary>
    private void Start()
    {
        _characterChoice = GetComponent<CharacterChoice>();
    }

    /// <summary>
    /// Adds point to team 1 or team 2. Any other team number changes no score but still runs the
    /// victory check.
    /// </summary>
    public void Add(int point, int team)
    {
        if (team == 1)
        {
            team1Score += point;
        }
        else if (team == 2)
        {
            team2Score += point;
        }

        // A team wins when its score reaches the opposing team's player count. For example, if
        // team1 holds two players and team2 one, team1Score reaching 1 triggers the victory. If a
        // list is empty its count is 0, so a score of 0 on the other side already meets the test.
        if (team1Score >= team2.Count || team2Score >= team1.Count)
        {
            OpenVictoryPanel(team);
        }
    }
    
    /// <summary>
    /// victoriousTeam 1 or 2 decides which list fills the victor slots and which fills the loser
    /// slots. Any other value skips the whole UI fill, but the players are still destroyed and the
    /// lists cleared.
    /// </summary>
    public void OpenVictoryPanel(int victoriousTeam)
    {
        // Deactivating this GameObject does not stop this method; every step below still runs in
        // this call.
        gameObject.SetActive(false);
        _mainMenu.gameObject.SetActive(true);
        _mainMenu.index = 4;

        _victoryPanel.SetActive(true);
        switch (victoriousTeam)
        {
            case 1:
                // Background colours follow the teams: team1Color goes to the winner and
                // team2Color to the loser here, and case 2 swaps them.
                _victoryBackground.color = _characterChoice.team1Color;
                _losingBackground.color = _characterChoice.team2Color;

                // The winner's second slot is shown only when the team has at least two members,
                // so a solo team shows a single portrait.
                if (team1.Count >= 2)
                {
                    _victorP2Background.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    _victorP2Background.transform.parent.gameObject.SetActive(false);
                }
                // Same rule for the loser's second slot, driven by team2's size.
                if (team2.Count >= 2)
                {
                    _loserP2Background.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    _loserP2Background.transform.parent.gameObject.SetActive(false);
                }
                
                // Only indices 0 and 1 have slots, so members beyond the second are checked but
                // never drawn. Each element controller maps to a fixed characterList index: Fire
                // 0, Water 1, Earth 2, Wind 3. The checks are separate ifs, so if several
                // controllers are present, the one latest in that order wins. If none is present,
                // the slot keeps whatever it showed before.
                for (int i = 0; i < team1.Count; i++)
                {
                    // Passing true lets GetComponentInChildren find the controller even on an
                    // inactive child. The element controllers are then looked up on that
                    // controller's own GameObject, not on the team member itself.
                    var ac = team1[i].GetComponentInChildren<AbilityController>(true);
                    if (ac.GetComponent<FireAbilityController>())
                    {
                        if (i == 0)
                        {
                            // Portrait data comes through the static MainMenu.Instance, while the
                            // menu toggling above goes through the serialized _mainMenu reference.
                            _victorP1Background.color = MainMenu.Instance.characterList[0].backgroundColor;
                            _victorP1Image.sprite = MainMenu.Instance.characterList[0].image;
                        }
                        else if (i == 1)
                        {
                            _victorP2Background.color = MainMenu.Instance.characterList[0].backgroundColor;
                            _victorP2Image.sprite = MainMenu.Instance.characterList[0].image;
                        }
                    }
                    if (ac.GetComponent<WaterAbilityController>())
                    {
                        if (i == 0)
                        {
                            _victorP1Background.color = MainMenu.Instance.characterList[1].backgroundColor;
                            _victorP1Image.sprite = MainMenu.Instance.characterList[1].image;
                        }
                        else if (i == 1)
                        {
                            _victorP2Background.color = MainMenu.Instance.characterList[1].backgroundColor;
                            _victorP2Image.sprite = MainMenu.Instance.characterList[1].image;
                        }
                    }
                    if (ac.GetComponent<EarthAbilityController>())
                    {
                        if (i == 0)
                        {
                            _victorP1Background.color = MainMenu.Instance.characterList[2].backgroundColor;
                            _victorP1Image.sprite = MainMenu.Instance.characterList[2].image;
                        }
                        else if (i == 1)
                        {
                            _victorP2Background.color = MainMenu.Instance.characterList[2].backgroundColor;
                            _victorP2Image.sprite = MainMenu.Instance.characterList[2].image;
                        }
                    }
                    if (ac.GetComponent<WindAbilityController>())
                    {
                        if (i == 0)
                        {
                            _victorP1Background.color = MainMenu.Instance.characterList[3].backgroundColor;
                            _victorP1Image.sprite = MainMenu.Instance.characterList[3].image;
                        }
                        else if (i == 1)
                        {
                            _victorP2Background.color = MainMenu.Instance.characterList[3].backgroundColor;
                            _victorP2Image.sprite = MainMenu.Instance.characterList[3].image;
                        }
                    }
                }

                // Same element-to-index mapping, filling the loser slots from team2.
                for (int i = 0; i < team2.Count; i++)
                {
                    var ac = team2[i].GetComponentInChildren<AbilityController>(true);
                    if (ac.GetComponent<FireAbilityController>())
                    {
                        if (i == 0)
                        {
                            _loserP1Background.color = MainMenu.Instance.characterList[0].backgroundColor;
                            _loserP1Image.sprite = MainMenu.Instance.characterList[0].image;
                        }
                        else if (i == 1)
                        {
                            _loserP2Background.color = MainMenu.Instance.characterList[0].backgroundColor;
                            _loserP2Image.sprite = MainMenu.Instance.characterList[0].image;
                        }
                    }
                    if (ac.GetComponent<WaterAbilityController>())
                    {
                        if (i == 0)
                        {
                            _loserP1Background.color = MainMenu.Instance.characterList[1].backgroundColor;
                            _loserP1Image.sprite = MainMenu.Instance.characterList[1].image;
                        }
                        else if (i == 1)
                        {
                            _loserP2Background.color = MainMenu.Instance.characterList[1].backgroundColor;
                            _loserP2Image.sprite = MainMenu.Instance.characterList[1].image;
                        }
                    }
                    if (ac.GetComponent<EarthAbilityController>())
                    {
                        if (i == 0)
                        {
                            _loserP1Background.color = MainMenu.Instance.characterList[2].backgroundColor;
                            _loserP1Image.sprite = MainMenu.Instance.characterList[2].image;
                        }
                        else if (i == 1)
                        {
                            _loserP2Background.color = MainMenu.Instance.characterList[2].backgroundColor;
                            _loserP2Image.sprite = MainMenu.Instance.characterList[2].image;
                        }
                    }
                    if (ac.GetComponent<WindAbilityController>())
                    {
                        if (i == 0)
                        {
                            _loserP1Background.color = MainMenu.Instance.characterList[3].backgroundColor;
                            _loserP1Image.sprite = MainMenu.Instance.characterList[3].image;
                        }
                        else if (i == 1)
                        {
                            _loserP2Background.color = MainMenu.Instance.characterList[3].backgroundColor;
                            _loserP2Image.sprite = MainMenu.Instance.characterList[3].image;
                        }
                    }
                }

                break;
            // Mirror of case 1 with team2 as the winner: the colours are swapped, team2 fills the
            // victor slots and team1 fills the loser slots.
            case 2:
                _losingBackground.color = _characterChoice.team1Color;
                _victoryBackground.color = _characterChoice.team2Color;
                
                // Here team2's size controls the victor's second slot and team1's size controls
                // the loser's.
                if (team2.Count >= 2)
                {
                    _victorP2Background.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    _victorP2Background.transform.parent.gameObject.SetActive(false);
                }
                if (team1.Count >= 2)
                {
                    _loserP2Background.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    _loserP2Background.transform.parent.gameObject.SetActive(false);
                }
                
                // Victor portraits from team2, using the same Fire 0, Water 1, Earth 2, Wind 3
                // mapping.
                for (int i = 0; i < team2.Count; i++)
                {
                    var ac = team2[i].GetComponentInChildren<AbilityController>(true);
                    if (ac.GetComponent<FireAbilityController>())
                    {
                        if (i == 0)
                        {
                            _victorP1Background.color = MainMenu.Instance.characterList[0].backgroundColor;
                            _victorP1Image.sprite = MainMenu.Instance.characterList[0].image;
                        }
                        else if (i == 1)
                        {
                            _victorP2Background.color = MainMenu.Instance.characterList[0].backgroundColor;
                            _victorP2Image.sprite = MainMenu.Instance.characterList[0].image;
                        }
                    }
                    if (ac.GetComponent<WaterAbilityController>())
                    {
                        if (i == 0)
                        {
                            _victorP1Background.color = MainMenu.Instance.characterList[1].backgroundColor;
                            _victorP1Image.sprite = MainMenu.Instance.characterList[1].image;
                        }
                        else if (i == 1)
                        {
                            _victorP2Background.color = MainMenu.Instance.characterList[1].backgroundColor;
                            _victorP2Image.sprite = MainMenu.Instance.characterList[1].image;
                        }
                    }
                    if (ac.GetComponent<EarthAbilityController>())
                    {
                        if (i == 0)
                        {
                            _victorP1Background.color = MainMenu.Instance.characterList[2].backgroundColor;
                            _victorP1Image.sprite = MainMenu.Instance.characterList[2].image;
                        }
                        else if (i == 1)
                        {
                            _victorP2Background.color = MainMenu.Instance.characterList[2].backgroundColor;
                            _victorP2Image.sprite = MainMenu.Instance.characterList[2].image;
                        }
                    }
                    if (ac.GetComponent<WindAbilityController>())
                    {
                        if (i == 0)
                        {
                            _victorP1Background.color = MainMenu.Instance.characterList[3].backgroundColor;
                            _victorP1Image.sprite = MainMenu.Instance.characterList[3].image;
                        }
                        else if (i == 1)
                        {
                            _victorP2Background.color = MainMenu.Instance.characterList[3].backgroundColor;
                            _victorP2Image.sprite = MainMenu.Instance.characterList[3].image;
                        }
                    }
                }
                
                // Loser portraits from team1, using the same mapping.
                for (int i = 0; i < team1.Count; i++)
                {
                    var ac = team1[i].GetComponentInChildren<AbilityController>(true);
                    if (ac.GetComponent<FireAbilityController>())
                    {
                        if (i == 0)
                        {
                            _loserP1Background.color = MainMenu.Instance.characterList[0].backgroundColor;
                            _loserP1Image.sprite = MainMenu.Instance.characterList[0].image;
                        }
                        else if (i == 1)
                        {
                            _loserP2Background.color = MainMenu.Instance.characterList[0].backgroundColor;
                            _loserP2Image.sprite = MainMenu.Instance.characterList[0].image;
                        }
                    }
                    if (ac.GetComponent<WaterAbilityController>())
                    {
                        if (i == 0)
                        {
                            _loserP1Background.color = MainMenu.Instance.characterList[1].backgroundColor;
                            _loserP1Image.sprite = MainMenu.Instance.characterList[1].image;
                        }
                        else if (i == 1)
                        {
                            _loserP2Background.color = MainMenu.Instance.characterList[1].backgroundColor;
                            _loserP2Image.sprite = MainMenu.Instance.characterList[1].image;
                        }
                    }
                    if (ac.GetComponent<EarthAbilityController>())
                    {
                        if (i == 0)
                        {
                            _loserP1Background.color = MainMenu.Instance.characterList[2].backgroundColor;
                            _loserP1Image.sprite = MainMenu.Instance.characterList[2].image;
                        }
                        else if (i == 1)
                        {
                            _loserP2Background.color = MainMenu.Instance.characterList[2].backgroundColor;
                            _loserP2Image.sprite = MainMenu.Instance.characterList[2].image;
                        }
                    }
                    if (ac.GetComponent<WindAbilityController>())
                    {
                        if (i == 0)
                        {
                            _loserP1Background.color = MainMenu.Instance.characterList[3].backgroundColor;
                            _loserP1Image.sprite = MainMenu.Instance.characterList[3].image;
                        }
                        else if (i == 1)
                        {
                            _loserP2Background.color = MainMenu.Instance.characterList[3].backgroundColor;
                            _loserP2Image.sprite = MainMenu.Instance.characterList[3].image;
                        }
                    }
                }
                
                break;
        }

        // GetComponentInChildren also searches the member object itself. If the AbilityController
        // sits on the member root, the whole player is destroyed; otherwise only that child is.
        // This runs after the switch so the portrait lookups above still find their components.
        for (int i = 0; i < team1.Count; i++)
        {
            var ac = team1[i].GetComponentInChildren<AbilityController>(true);
            Destroy(ac.gameObject);
        }
        // Emptying the lists resets the player counts that Add compares scores against.
        team1.Clear();
        for (int i = 0; i < team2.Count; i++)
        {
            var ac = team2[i].GetComponentInChildren<AbilityController>(true);
            Destroy(ac.gameObject);
        }
        team2.Clear();
        // Turned back on only after both teams have been torn down.
        _mainMenu.sharedInputManager.SetActive(true);
    }
}
