using UnityEngine;public class ExampleDragDropSurface:MonoBehaviour{public bool rotatePlacedObject=false;}
