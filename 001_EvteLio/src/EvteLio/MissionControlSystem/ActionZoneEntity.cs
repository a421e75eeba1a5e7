/*
 * Describes a map zone where a unit can perform a special action, holding its description key,
 * action point cost, vital-object flags and one trigger. FromXml and ToXml carry these through a
 * level XML node after the base zone data. CheckCondition evaluates only the trigger's condition
 * and ExecuteAction runs only its effect, so a caller can test the condition before running the
 * effect.
 */
using Game.Model;
using System;
using System.Xml;
using GarroTix.Core;
using UnityEngine;

namespace EvteLio.MissionControlSystem
{
	[Serializable]
	public class ActionZoneEntity : ZoneEntity
	{
		[SerializeField]
		private bool mustHaveVitalObject;
		[SerializeField]
		private bool destroyVitalObjectOnActivation;
		[SerializeField]
		private string actionDescription = "Do something good";
		[SerializeField]
		private int apRequired = 1;
		
		private Trigger executeTrigger = new Trigger();

		public ActionZoneEntity(string id) : base(id)
		{
			executeTrigger = new Trigger();
			// Marks the trigger as an after-action trigger; FromXml fills in its condition and
			// effect.
			executeTrigger.WhenToExecute = TriggerType.OnAfterAction;
		}

		public override string Description
		{
			get
			{
				return "ActionZones are a collection of tiles from which player can make special action," +
					   " like defusing a bomb or repairing computer";
			}
		}

		public string ActionDescription
		{
			get
			{
				return actionDescription;
			}
		}

		public string LocalizedActionDesctiption
		{
			get
			{
				// Treats actionDescription as a localization key and falls back to the raw text
				// when the localizer has no entry for it.
				if (Localizer.ContainsKey(actionDescription))
				{
					return Localizer.GetText(actionDescription);
				}
				else
				{
					return actionDescription;
				}
			}
		}

		public int APRequired
		{
			get
			{
				return apRequired;
			}
		}

		public bool MustHaveVitalObject
		{
			get
			{
				return mustHaveVitalObject;
			}
		}

		public override void FromXml(XmlNode node)
		{
			// Reads the base zone data first, then this zone's fields. apRequired is read with no
			// default, unlike the two vital-object flags, which default to false.
			base.FromXml(node);

			//Description
			actionDescription = XmlHelper.GetAttribute<string>(node.SelectSingleNode("actionDescription"), "nameKey");

			//AP needed
			apRequired = XmlHelper.GetAttribute<int>(node, "apRequired");

			mustHaveVitalObject = XmlHelper.GetAttribute<bool>(node, "mustHaveVitalObject", false);

			destroyVitalObjectOnActivation = XmlHelper.GetAttribute<bool>(node, "destroyVitalObjectOnActivation", false);

			XmlNode conditionNode = node.SelectSingleNode("conditionExpression");

			// A missing conditionExpression is replaced by parsing the literal True.
			// executeExpression must be present, because its InnerText is read directly.
			if (conditionNode != null)
			{
				executeTrigger.Condition = Trigger.Parse(conditionNode.InnerText);
			}
			else
			{
				executeTrigger.Condition = Trigger.Parse("True");
			}

			//Expression
			executeTrigger.Effect = Trigger.Parse(node.SelectSingleNode("executeExpression").InnerText);
		}

		public override XmlNode ToXml(XmlNode node, Vector3 position)
		{
			// Writes the base data, then tags the node as ActionZone and appends the description,
			// cost, flags and both expressions.
			base.ToXml(node, position);

			XmlHelper.SetAttribute(node, "type", "ActionZone");

			//Description
			XmlNode descriptionNode = node.AppendChild(node.OwnerDocument.CreateNode(XmlNodeType.Element, "actionDescription", string.Empty));
			XmlHelper.SetAttribute(descriptionNode, "nameKey", actionDescription);

			//AP needed
			XmlHelper.SetAttribute(node, "apRequired", apRequired);

			XmlHelper.SetAttribute(node, "mustHaveVitalObject", mustHaveVitalObject);

			XmlHelper.SetAttribute(node, "destroyVitalObjectOnActivation", destroyVitalObjectOnActivation);

			//Expression
			XmlNode expressionNode = node.AppendChild(node.OwnerDocument.CreateNode(XmlNodeType.Element, "executeExpression", string.Empty));
			// Expressions are stored in CDATA sections so characters such as < and > are kept
			// unescaped. The condition element is written every time, including the default True.
			expressionNode.AppendChild(node.OwnerDocument.CreateCDataSection(Trigger.ExpressionArrayToString(executeTrigger.Effect)));

			//condition
			XmlNode conditionNode = node.AppendChild(node.OwnerDocument.CreateNode(XmlNodeType.Element, "conditionExpression", string.Empty));
			conditionNode.AppendChild(node.OwnerDocument.CreateCDataSection(Trigger.ExpressionArrayToString(executeTrigger.Condition)));

			return node;
		}

		public bool CheckCondition()
		{
			return executeTrigger.ExecuteConditionOnly();
		}

		public void ExecuteAction()
		{
			executeTrigger.ExecuteEffectOnly();
		}
	}
}
