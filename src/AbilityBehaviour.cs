/*
 * Tags a spawned ability with its element, team and casting controller.
 */
using UnityEngine;

public class AbilityBehaviour : MonoBehaviour
{
    public enum Type
    {
        Fire,
        Water,
        Earth,
        Wind,
        None
    }
    public Type type;
    public int team;
    public AbilityController caster;
}
