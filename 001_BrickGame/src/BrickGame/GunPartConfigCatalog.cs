/*
 * Joins the gun part rows to their weapon rows. Init walks every GunAssembleConfig in file order
 * and groups the rows by gun_id into one WeaponConfigComposite per gun, each pairing the
 * WeaponConfig with its part rows. Both accessors it reads are non-IAbsolute, so ConfigMgr.Init
 * must have run first.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UniFramework;

namespace BrickGame
{
    public class GunPartConfigCatalog : IConfigCatalog
    {
        private readonly Dictionary<int, WeaponConfigComposite> _gunPartDict = new Dictionary<int, WeaponConfigComposite>();
        public void Init()
        {
            WeaponConfigAccessor weaponConfigAccessor = ConfigMgr.GetConfigAccessor<WeaponConfigAccessor>();
            GunAssembleConfigAccessor gunAssembleConfigAccessor = ConfigMgr.GetConfigAccessor<GunAssembleConfigAccessor>();
            List<GunAssembleConfig> gunPartConfigs = gunAssembleConfigAccessor.GetConfigList();

            foreach (var gunPartConfig in gunPartConfigs)
            {
                // A gun_id missing from the weapon table aborts Init with an exception, leaving
                // the guns already grouped in _gunPartDict.
                if (!weaponConfigAccessor.ContainsGunKey(gunPartConfig.gun_id))
                {
                    throw new GameFrameworkException($"ERROR JOINING Gun Config Catalog, ID: {gunPartConfig.gun_id} does not exist in gun table.");
                }
                // The composite is created the first time a gun_id appears; later parts of the
                // same gun are appended to it, in file order.
                if (!_gunPartDict.ContainsKey(gunPartConfig.gun_id))
                {
                    _gunPartDict.Add(gunPartConfig.gun_id, new WeaponConfigComposite(weaponConfigAccessor.GetConfig(gunPartConfig.gun_id)));
                }
                _gunPartDict[gunPartConfig.gun_id].gun_part_configs.Add(gunPartConfig);
            }
        }

        public WeaponConfigComposite GetGunConfig(int id)
        {
            // A gun with no part rows never gets an entry, so it returns null just as an unknown
            // id does.
            _gunPartDict.TryGetValue(id, out WeaponConfigComposite result);
            return result;
        }
    }

    /// <summary>
    /// Pairs one weapon row with the list of its part rows.
    /// </summary>
    public class WeaponConfigComposite
    {
        public WeaponConfig gun_config;
        public List<GunAssembleConfig> gun_part_configs;

        /// <summary>
        /// Starts with an empty part list for Init to fill.
        /// </summary>
        public WeaponConfigComposite(WeaponConfig gunConfig)
        {
            gun_config = gunConfig;
            gun_part_configs = new List<GunAssembleConfig>();
        }

        /// <summary>
        /// Keeps the list reference it is given as gun_part_configs.
        /// </summary>
        public WeaponConfigComposite(WeaponConfig gunConfig, List<GunAssembleConfig> gunPartConfigs)
        {
            gun_config = gunConfig;
            gun_part_configs = gunPartConfigs;
        }
    }
}
