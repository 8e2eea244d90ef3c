namespace Training
{
    /// <summary>
    /// Animal a training item belongs to. Each name is also an animal area id: the training tabs
    /// read "AnimalArea.&lt;name&gt;.Name" from the Journal table and list one tab per value.
    /// The park's animals, the one area the shipped trainings belong to.
    /// </summary>
    public enum AnimalType
    {
        Park
    }
}
