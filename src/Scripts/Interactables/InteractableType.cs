// С чем взаимодействует игрок
public enum InteractableType
{
    Granny,
    Phone,
    Girl
}
