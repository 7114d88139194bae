/*
 * Singleton that, when created, loads a ResourceStore from a local path through ResourceManager
 * and initializes it. It then forwards HasResource and GetResource lookups by uint or string key.
 */
using Mana.Framework.GameComponent;
using Mana.Resource;

namespace Mana.GameComponent.Common
{
    public class ExpansionResourceStore : GameSingleton<ExpansionResourceStore>
    {
        private ResourceStore _resourceStore;

        protected override void OnCreated()
        {
            base.OnCreated();

            _resourceStore = TeldaRel.Singleton<ResourceManager>.Instance.LoadFromLocal<ResourceStore>("ResourceStore/ExpansionResourceStore");
            // Initialization happens here, so lookups work only after the singleton has been
            // created.
            _resourceStore.Initialize();
        }

        public bool HasResource(uint key)
        {
            return _resourceStore.HasResource(key);
        }

        public bool HasResource(string key)
        {
            return _resourceStore.HasResource(key);
        }

        public Resource GetResource(uint key)
        {
            return _resourceStore.GetResource(key);
        }

        public Resource GetResource(string key)
        {
            return _resourceStore.GetResource(key);
        }
    }
}
