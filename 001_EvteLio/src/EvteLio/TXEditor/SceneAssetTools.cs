/*
 * Converts between several separate scene assets and one grouped asset. GroupAssets wraps each
 * asset's data as a sub-asset stored relative to a new root and removes the originals.
 * UngroupAsset reverses this: it turns each sub-asset's local offset and rotation into world
 * values through the root container's transform, then removes the root.
 */
using System;
using UnityEngine;

namespace EvteLio.TXEditor
{
	public static class SceneAssetTools
	{
		public static SceneAsset GroupAssets(SceneAsset[] assets)
		{
			// The root sits at the first asset's offset, so an empty array throws at index 0.
			SceneAsset rootAsset = new SceneAsset(new TXEditor.Asset());
			
			rootAsset.Offset = assets[0].Offset;

			rootAsset.Asset.SubAssets = new SceneAsset[assets.Length];
			for (int i = 0; i < assets.Length; i++)
			{
				SceneAsset sceneAsset = new SceneAsset(assets[i].Asset);
				rootAsset.Asset.SubAssets[i] = sceneAsset;
    
                // Offsets are stored relative to the root; e.g. root at (2,0,1) and asset at
                // (5,0,3) gives (3,0,2).
                sceneAsset.Offset = assets[i].Offset - rootAsset.Offset;
                sceneAsset.Rotation = assets[i].Rotation;

				assets[i].RemoveFromScene();
			}
			
			rootAsset.PutToScene();
			return rootAsset;
		}

		public static SceneAsset[] UngroupAsset(SceneAsset rootAsset)
		{
			// Returns null, not an empty array, when there are no sub-assets.
			if (rootAsset.Asset.SubAssets.Length == 0) return null;

			SceneAsset[] assets = new SceneAsset[rootAsset.Asset.SubAssets.Length];
			
            Transform rootContainer = rootAsset.GetContainer().transform;
			// This temporary parent copies the root's pose, so each child dummy's world pose gives
			// the sub-asset's placement; e.g. root at (2,0,1) yawed 90° with local offset (1,0,0)
			// yields (2,0,0).
			Transform containerDummy = new GameObject("rootDummy").transform;

            containerDummy.position = rootContainer.position;
            containerDummy.rotation = rootContainer.rotation;

			for (int i = 0; i < assets.Length; i++)
			{
				SceneAsset subAsset = new SceneAsset(rootAsset.Asset.SubAssets[i].Asset);

				Transform dummy = new GameObject("dummy").transform;
				dummy.parent = containerDummy;
				dummy.localPosition = rootAsset.Asset.SubAssets[i].Offset;
				dummy.localRotation = rootAsset.Asset.SubAssets[i].Rotation;

				subAsset.PutToScene();
				subAsset.Offset = dummy.position; 
				subAsset.Rotation = dummy.rotation;				

				assets[i] = subAsset;    
   			}

			// Destroying the parent also removes every child dummy.
			UnityEngine.Object.Destroy(containerDummy.gameObject);

			rootAsset.RemoveFromScene();

			return assets;
		}
	}
}
