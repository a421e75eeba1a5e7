/*
 * Builds a vertical list of achievement rows each time the panel is enabled and removes it when
 * disabled. Load creates one holder per achievement in the repository, parents it under
 * objectParent with a reset transform, and adds it to objects. Arrange then stacks the rows
 * downward and refreshes the scrollbars.
 */
using Game.Model;
using System.Collections.Generic;
using GarroTix.Achievements;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
	public class AchievementPanel : MonoBehaviour
	{
		[SerializeField]
		AchievementHolder holderPrefab;
		[SerializeField]
		UIDraggablePanel scrollingPanel;
		[SerializeField]
		GameObject objectParent;
		[SerializeField]
		List<AchievementHolder> objects;
		[SerializeField]
		float leading = 10.0f;
		[SerializeField]
		float objectSize = 100;
		private List<AchievementHolder> holders;

		void OnEnable()
		{
			Load();

		}

		void OnDisable()
		{
			// Destroying every row and clearing the list lets the next OnEnable rebuild the list
			// without duplicate rows.
			foreach(AchievementHolder holder in objects)
			{
				Destroy(holder.gameObject);
			}
			objects.Clear();
		}

		private void Load()
		{
			foreach (GarroTix.Achievements.Achievement a in GarroTix.Achievements.AchievementRepository.Instance.Achievements.Values)
			{
				AchievementHolder instance = Object.Instantiate<AchievementHolder>(holderPrefab);
				instance.transform.parent = objectParent.transform;

				// An achievement counts as complete only at a ratio of 1.0 or more, so 0.99 shows
				// as incomplete.
				bool complete = (a.GetPercentageComplete() >= 1.0f ? true: false);
				instance.Initialize(Localizer.GetText(a.Name), Localizer.GetText(a.Description), a.Code,complete);
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localScale = new Vector3(1, 1, 1);
				instance.transform.localRotation = Quaternion.identity;
				objects.Add(instance);
			}
			
			Arrange();
		}
		private void Arrange()
		{
			float currentY = 0;
			for (int i = 0; i < objects.Count; i++)
			{
				// Each row keeps its x and steps down by leading plus objectSize. With the
				// defaults 10 and 100, rows land at y 0, -110 and -220.
				objects[i].transform.localPosition = new Vector3(objects[i].transform.localPosition.x, currentY, -1);
				currentY -= (leading + objectSize);
			}
			scrollingPanel.UpdateScrollbars(true);
		}
	}
}
