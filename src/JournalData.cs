using System;

[Serializable]
public class JournalData : BaseData
{
      
	public JournalData() : base()
	{
		
	}

    public override void Update()
    {
    }
}
