/*
 * Describes one element of a report description read from XML. The XML constructor copies the
 * node's attributes into properties, using -1 or an empty string where an attribute is missing. It
 * also splits the comma-separated Num into the integer array Nums and turns every child node into
 * a ReportDescriptionElementPart, which the element holds itself because the class is a list of
 * those parts. TypeName and SubsystemName are left null by both constructors and can only be
 * filled in later from within the assembly. Elements compare by Group alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BraleNex
{
    public class ReportDescriptionElement : List<ReportDescriptionElementPart>, IComparable<ReportDescriptionElement>
    {
        /// <summary>
        /// Название обобщающей подсистемы
        /// </summary>
        public string SubsystemName { get; internal set; }
        /// <summary>
        /// Обобщенное название типа операции
        /// </summary>
        public string TypeName { get; internal set; }

        /// <summary>
        /// Группа
        /// </summary>
        public string Group { get; internal set; }
        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; internal set; }
        /// <summary>
        /// Id
        /// </summary>
        public int Id { get; internal set; }
        /// <summary>
        /// Log
        /// </summary>
        public int Log { get; internal set; }
        /// <summary>
        /// Bu
        /// </summary>
        public int Bu { get; internal set; }
        /// <summary>
        /// Ch
        /// </summary>
        public int Ch { get; internal set; }
        /// <summary>
        /// F
        /// </summary>
        public int F { get; internal set; }
        /// <summary>
        /// Loco
        /// </summary>
        public int Loco { get; internal set; }
        /// <summary>
        /// Тип элемента
        /// </summary>
        public ElementType Type { get; internal set; }
        /// <summary>
        /// Варианты текста
        /// </summary>
        public string Variants { get; internal set; }
        /// <summary>
        /// Варианты текста
        /// </summary>
        public string VariantWords { get; internal set; }
        /// <summary>
        /// id документа option-файла
        /// </summary>
        public int FID { get; internal set; }
        /// <summary>
        /// id пути в среде моделирования станции
        /// </summary>
        public int WayId { get; internal set; }
        /// <summary>
        /// Атрибут, содержащий номера операций разделенные запятой
        /// </summary>
        public string Num { get; internal set; }

        /// <summary>
        /// Массив номеров операций
        /// </summary>
        public int[] Nums { get; internal set; }

        /// <summary>
        /// The Type attribute's integer is cast straight to this enum, so 0, 1 and 2 give plus,
        /// minus and last, and 0 is used when the attribute is absent.
        /// </summary>
        public enum ElementType
        {
            plus,
            minus,
            last
        }

        /// <summary>
        /// Leaves every property at its default, so Group, Name, Num and Nums are null here,
        /// whereas the XML constructor gives them empty values.
        /// </summary>
        public ReportDescriptionElement()
        {
        }

        /// <summary>
        /// Парсинг описания группы элементов
        /// </summary>
        /// <param name="Node">узел groupelements</param>
        public ReportDescriptionElement(XmlNode Node)
        {
            Group = Additionals.XmlHelper.GetStringFromAttributeValue(Node, "Group", "");
            Name = Additionals.XmlHelper.GetStringFromAttributeValue(Node, "Name", "");
            Log = Additionals.XmlHelper.GetIntFromAttributeValue(Node, "Log", -1);
            Bu = Additionals.XmlHelper.GetIntFromAttributeValue(Node, "Bu", -1);
            Ch = Additionals.XmlHelper.GetIntFromAttributeValue(Node, "Ch", -1);
            F = Additionals.XmlHelper.GetIntFromAttributeValue(Node, "F", -1);
            Loco = Additionals.XmlHelper.GetIntFromAttributeValue(Node, "Loco", -1);
            Type = (ElementType)Additionals.XmlHelper.GetIntFromAttributeValue(Node, "Type", 0);
            Id = Additionals.XmlHelper.GetIntFromAttributeValue(Node, "Id", -1);
            Variants = Additionals.XmlHelper.GetStringFromAttributeValue(Node, "Variants", "");
            VariantWords = Additionals.XmlHelper.GetStringFromAttributeValue(Node, "VariantWords", "");
            FID = Additionals.XmlHelper.GetIntFromAttributeValue(Node, "FID", -1);
            WayId = Additionals.XmlHelper.GetIntFromAttributeValue(Node, "WayId", -1);
            Num = Additionals.XmlHelper.GetStringFromAttributeValue(Node, "Num", "");
            // Nums starts as an empty array so that it is never null after this constructor, even
            // when Num is missing.
            Nums = new int[0];
            if (Num != "")
            {
                List<int> lst = new List<int>();
                // Each comma-separated token is parsed on its own, and tokens that fail to parse
                // are dropped without error: for Num "12, 13,x" the array becomes {12, 13},
                // because int.TryParse accepts the leading space in " 13".
                foreach (string s in Num.Split(new char[] { ',' }))
                {
                    int t = -1;
                    if (int.TryParse(s, out t))
                        lst.Add(t);
                }
                Nums = lst.ToArray();
            }
                
            
            // Every child node becomes one part in document order, whatever its name or node type.
            foreach (XmlNode n in Node.ChildNodes)
                Add(new ReportDescriptionElementPart(n));
        }

        #region IComparable<ReportDescriptionElement> Members

        public int CompareTo(ReportDescriptionElement other)
        {
            // Only Group decides the order, through String.CompareTo, so elements in the same
            // group compare as equal and have no defined order among themselves after a sort.
            return Group.CompareTo(other.Group);
        }

        #endregion
    }
}
