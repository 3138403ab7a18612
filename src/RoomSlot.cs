/*
 * Places a room prefab inside a slot and hands it the slot's own door button.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomSlot : MonoBehaviour
{
    [HideInInspector]
    public GameObject Room;

    [SerializeField]
    private Button doorButton;

    public Room SetRoom(GameObject room, RoomSaveState state = null)
    {
        Room = Instantiate(room);
        Room.transform.SetParent(transform, false);
        // As first sibling, the room draws behind the slot's other UI children.
        Room.transform.SetAsFirstSibling();
        Room roomComponent = Room.GetComponent<Room>();
        roomComponent.Setup(doorButton, state);

        return roomComponent;
    }

	void Start () {
		
	}
	
	void Update () {
		
	}
}
