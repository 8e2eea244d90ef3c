public enum AudioClipType
{
    Custom,
    DefaultButton,
    DefaultClick,
    DefaultCloseButton,
    DefaultWindowOpen,
    DefaultWindowClose,
    None,
    AppearObject,
    AppearRoads,
    ApprearPlants,
    BoostUnlock,
    Pages,
    Tab,
    BoxOpen,
    MissionActive,
    RemoteClick,
    //NOT PAST THIS POINT! IF YOU NEED TO ADD SOUND, TELL ABOUT IT!!!
}
