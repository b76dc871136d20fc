/*
 * Adds no members, so Start hands the AnimalBase a null current action.
 */
using UnityEngine;

namespace Components.Animal
{
    [AddComponentMenu("Tools/Animal/CustomAnimal")]
    public class CustomAnimal : AnimalMonoBehaviour
    {

    }
}
