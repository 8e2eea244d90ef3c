namespace Training
{
    /// <summary>
    /// Animal a training item belongs to. Each name is also an animal area id: the training tabs
    /// read "AnimalArea.&lt;name&gt;.Name" from the Journal table and list one tab per value.
    /// No animal is named by the code itself; the names come with the training content.
    /// </summary>
    public enum AnimalType
    {
    }
}
