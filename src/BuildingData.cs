/*
 * Records the buildings that differ from their default state, with each one's state, current skin
 * and purchased skins, and restores them onto the location's buildings by name. Update rebuilds
 * the list from GameController's buildings. Apply marks the saved skins as purchased and then sets
 * each building's initial state and skin.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BuildingData : BaseData
{
    public List<SBuilding> buildings = new List<SBuilding>();
    [Serializable]
    public class SBuilding
    {
       public string Name;
       public string CurrentSkin;
       public Building.State State;
       public List<string> Skins;
    }
    
	public BuildingData() : base()
	{
		
	}
    
    public override void Update()
    {
        base.Update();

        Dictionary<string, Building> _buildings = MonoSingleton<GameController>.Instance.Locations.GetBuildings();
        // A null or empty building map returns before the clear, so the previously saved list is
        // kept.
        if(_buildings == null)
        {
            return;
        }

        if(_buildings.Count == 0)
        {
            return;
        }

        buildings.Clear();

        foreach (var km in _buildings)
        {
            var building = km.Value;
            // Buildings still in their default state are left out, so Apply does not touch them.
            if (!building.IsDefaultState())
            {
                var buildingDb = new BuildingData.SBuilding();
                buildingDb.Name = building.buildingName;
                buildingDb.State = building.CurrentState;
                buildingDb.CurrentSkin = building.CurrentSkin;
                buildingDb.Skins = new List<string>();
                // Only purchased skin options are stored, by name.
                foreach (var skinKm in building.SkinOptions)
                {
                    var skinOption = skinKm.Value;
                    if (skinOption.Purchased)
                    {
                        buildingDb.Skins.Add(skinOption.Name);
                    }
                }

                buildings.Add(buildingDb);
            }

        }
    }

    public override void Apply()
    {
        foreach (var build in buildings)
        {
            // Saved names that match no current building are skipped without notice.
            if (MonoSingleton<GameController>.Instance.Locations.GetBuildings().ContainsKey(build.Name))
            {
                var buildRoot = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(build.Name);

                foreach (var skinName in build.Skins)
                {
                    if(string.IsNullOrEmpty(skinName))
                        continue;

                    // Unknown skin names are ignored; known ones become unlocked and purchased
                    // before the building's initial state and skin are set.
                    if (buildRoot.SkinOptions.ContainsKey(skinName))
                    {
                        buildRoot.SkinOptions[skinName].status = Shop.Status.unlocked;
                        buildRoot.SkinOptions[skinName].Purchased = true;
                    }
                }
                buildRoot.SetInitialState(build.State);
                buildRoot.SetInitialSkin(build.CurrentSkin);
            }
        }
            
    }
}
