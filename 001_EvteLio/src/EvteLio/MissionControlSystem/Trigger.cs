/*
 * Defines a scripted trigger that pairs a list of condition expressions with a list of effect
 * expressions, plus a timing type and a priority. Execute evaluates the conditions and runs the
 * effects only if every condition is non-zero. toXml and FromXml round-trip the trigger:
 * whenToExecute, enabled and priority become attributes, and the condition and effect lists become
 * escaped CDATA text. That text is joined with ExpressionArrayToString and split back with Parse.
 */
using System;
using System.Xml;
using EvteLio.Helpers;
using GarroTix.Core;
using UnityEngine;

namespace EvteLio.MissionControlSystem
{   
    #region Trigger

    public class Trigger
    {
        public IEntity MissionControlEntity;
        public TriggerType WhenToExecute;
        public int Priority { get; set; }
        public bool Enabled = true;
        public Expression[] Condition = new Expression[0];
        public Expression[] Effect = new Expression[0];

        public void Execute()
        {            
            bool checkPassed = ExecuteConditionOnly();

            if (checkPassed)
            {
                ExecuteEffectOnly();
            }
        }

        /// <summary>
        /// A condition fails when its value is within Mathf.Epsilon of zero. The loop stops at the
        /// first failing condition, so later conditions are not evaluated. An empty Condition array
        /// passes.
        /// </summary>
        public bool ExecuteConditionOnly()
        {
            string triggerDescription = "Checking " + WhenToExecute + " trigger" ;
            
            // Proceed with condition check
            bool checkPassed = true;
            for (int i = 0; i < Condition.Length; i++)
                if (Mathf.Abs(Condition[i].Value) <= Mathf.Epsilon)
                {
                    checkPassed = false;
                    break;
                }

            Debugger.LogInfo(DebugCategory.TRIGGERS, triggerDescription);

            return checkPassed;
        }

        public void ExecuteEffectOnly()
        {
            string triggerDescription = "\tExecuting effects:";

            for (int i = 0; i < Effect.Length; i++)
            {
                Effect[i].Execute();
            }

            Debugger.LogInfo(DebugCategory.TRIGGERS, triggerDescription);
        }

        /// <summary>
        /// The expression text is escaped before it goes into CDATA, and FromXml unescapes
        /// InnerText, so the two methods must stay paired.
        /// </summary>
        public XmlNode toXml(XmlNode node)
        {
            node.Attributes.Append(node.OwnerDocument.CreateAttribute("whenToExecute")).Value = WhenToExecute.ToString();
            node.Attributes.Append(node.OwnerDocument.CreateAttribute("enabled")).Value = Enabled.ToString();

            XmlNode condition = node.OwnerDocument.CreateElement("condition");
            XmlCDataSection cdata = node.OwnerDocument.CreateCDataSection(ExpressionArrayToString(Condition).Escape());
            condition.AppendChild(cdata);
            node.AppendChild(condition);

            XmlNode effect = node.OwnerDocument.CreateElement("effect");
            cdata = node.OwnerDocument.CreateCDataSection(ExpressionArrayToString(Effect).Escape());
            effect.AppendChild(cdata);
            node.AppendChild(effect);

            XmlHelper.SetAttribute(node, "priority", Priority);
            return node;
        }

        /// <summary>
        /// If the enabled attribute is absent, Enabled keeps its current value. A missing condition
        /// or effect element is parsed from "True". whenToExecute must be present, because its
        /// attribute is dereferenced directly, and Enum.Parse here matches case exactly. Priority
        /// defaults to 0.
        /// </summary>
        public void FromXml(XmlNode data)
        {
            if (data.Attributes["enabled"] != null)
            {
                Enabled = Boolean.Parse(data.Attributes["enabled"].Value);
            }

            XmlNode tmp = data.SelectSingleNode("condition");

            if (tmp != null)
            {
                Condition = Trigger.Parse(tmp.InnerText.Unescape());
            }
            else
            {
                Condition = Trigger.Parse("True");
            }

            tmp = data.SelectSingleNode("effect");

            if (tmp != null)
            {
                Effect = Trigger.Parse(tmp.InnerText.Unescape());
            }
            else
            {
                Effect = Trigger.Parse("True");
            }

            WhenToExecute = (TriggerType)Enum.Parse(typeof(TriggerType), data.Attributes["whenToExecute"].Value, false);
            Priority = XmlHelper.GetAttribute<int>(data, "priority", 0);
        }

        /// <summary>
        /// Every expression is followed by ';', so two expressions produce "a;b;". Parse drops the
        /// trailing empty piece.
        /// </summary>
        public static string ExpressionArrayToString(Expression[] expressions)
        {
            string result = string.Empty;
            for (int i = 0; i < expressions.Length; i++)
            {
                result += expressions[i].ToString() + ";";
            }
            return result;
        }

        /// <summary>
        /// RemoveEmptyEntries drops empty pieces, but whitespace-only pieces survive the split and
        /// become "True" after trimming. For example, "a; ;b;" yields three expressions: a, True
        /// and b. An empty string yields a zero-length array.
        /// </summary>
        public static Expression[] Parse(string expressions)
        {
            expressions = expressions.Trim();
            var expressionsCollection = expressions.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            Expression[] e = new Expression[expressionsCollection.Length];

            for (int i = 0; i < expressionsCollection.Length; i++)
            {
                expressionsCollection[i] = expressionsCollection[i].Trim();
                if (expressionsCollection[i] != string.Empty)
                {
                    e[i] = Expression.Parse(expressionsCollection[i].Trim());
                }
                else
                {
                    e[i] = Expression.Parse("True");
                }
            }

            return e;
        }
    }
    #endregion
}
