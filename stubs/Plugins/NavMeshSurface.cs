// Stands for NavMeshSurface of the engine's navigation package, a component that bakes a
// navigation mesh for its scene. The game only asks whether a scene holds one
// (FindObjectOfType), so here it is the component type and nothing more.
using UnityEngine;

public class NavMeshSurface : MonoBehaviour
{
}
