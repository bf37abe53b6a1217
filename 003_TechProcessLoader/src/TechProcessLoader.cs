/*
 * Models the station's destinations, services and situations, and reads and writes them as XML.
 * Loading resolves names through techProcess.stationParameters: a Destination looks up its
 * direction, and a WagonSituation looks up destinations and then services, so those lists must be
 * loaded first. A Situation is a list of sub-situations. SubSituation.RestoreFromXml picks the
 * concrete subclass from the node's name attribute, and each subclass handles the shared base
 * attributes before its own child element. DaySchedule and DayScheduleList hold per-day arrival
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Additionals;

namespace TechProcessLoader {
  /// <summary>
  /// класс для досутпа к общим свойствам технологического процесса и прочих объектов производных от технологического процесса
  /// </summary>
  public class TechProcessObject {
    /// <summary>
    /// Set once by the constructor. Subclasses use it to reach station parameters while loading.
    /// </summary>
    public TechProcess techProcess { get; private set; }
    public TechProcessObject(TechProcess techProcess) {
      this.techProcess = techProcess;
    }
    
  }

  /// <summary>
  /// Класс, задающий модель направления станции.
  /// </summary>
  public class Destination : Dest {

    public Destination(TechProcess techProcess) : base(techProcess) { }
    /// <summary>
    /// Set only by LoadFromXml. It is null until then, or when the Direction attribute is absent.
    /// </summary>
    public Direction direction { get; private set; }

    public override void SaveToXml(XmlNode node) {
      base.SaveToXml(node);
      // The Direction attribute is written only when a direction is set, so a destination without
      // one reloads with a null direction.
      if (direction != null) {
        XmlHelper.SetAttributeValueForNode(node, "Direction", direction.name);
      }
    }

    public override void LoadFromXml(XmlNode node) {
      base.LoadFromXml(node);
      if (node.Attributes["Direction"] != null) {
        // Resolved by name through the station's direction list, so that list must be loaded
        // before destinations.
        direction = techProcess.stationParameters.directions.FindByName(node.Attributes["Direction"].Value);
      }
    }
    /// <summary>
    /// For name "North" and shortName "N" this gives "North (N)".
    /// </summary>
    public override string ToString() {
      return String.Format("{0} ({1})", this.name, this.shortName);
    }
  }

  /// <summary>
  /// Класс, задающий список направлений станции
  /// </summary>
  public class DestinationList : List<Destination>, IXmlSaveLoad {
    public DestinationList(TechProcess techProcess) {
      this.techProcess = techProcess;
    }
    public TechProcess techProcess { get; private set; }

    /// <summary>
    /// Returns the first destination whose name matches exactly, or null.
    /// </summary>
    public Destination FindByName(string name) {
      foreach (Destination dest in this) {
        if (dest.name == name) {
          return dest;
        }
      }
      return null;
    }

    public void SaveToXml(XmlNode node) {
      foreach (Destination child in this) {
        child.SaveToXml(node.AddChildNodeToNode("Destination"));
      }
    }

    /// <summary>
    /// Adds to whatever the list already holds instead of clearing it first. Every child node is
    /// treated as a Destination, whatever its element name.
    /// </summary>
    public void LoadFromXml(XmlNode node) {
      foreach (XmlNode child in node.ChildNodes) {
        Destination dest = new Destination(techProcess);
        dest.LoadFromXml(child);
        this.Add(dest);
      }
    }
  }

  /// <summary>
  /// Stores the same four attributes as Dest; the overrides only forward to the base.
  /// </summary>
  public class Service : Dest {
    public Service(TechProcess techProcess) : base(techProcess) { }

    public override void SaveToXml(XmlNode node) {
      base.SaveToXml(node);
    }

    public override void LoadFromXml(XmlNode node) {
      base.LoadFromXml(node);
    }

    public override string ToString() {
      return String.Format("{0} ({1})", this.name, this.shortName);
    }
  }

  public class ServiceList : List<Service>, IXmlSaveLoad {
    public ServiceList(TechProcess techProcess) {
      this.techProcess = techProcess;
    }
    public TechProcess techProcess { get; private set; }

    public Service FindByName(string name) {
      foreach (Service service in this) {
        if (service.name == name) {
          return service;
        }
      }
      return null;
    }
    public void SaveToXml(XmlNode node) {
      foreach (Service child in this) {
        child.SaveToXml(node.AddChildNodeToNode("Service"));
      }
    }

    /// <summary>
    /// Like DestinationList.LoadFromXml, this appends one Service per child node without clearing
    /// the list first.
    /// </summary>
    public void LoadFromXml(XmlNode node) {
      foreach (XmlNode child in node.ChildNodes) {
        Service serv = new Service(techProcess);
        serv.LoadFromXml(child);
        this.Add(serv);
      }
    }
  }

  /// <summary>
  /// A situation is an ordered list of sub-situations plus its own attributes. The selected field
  /// is not written to XML.
  /// </summary>
  public class Situation : List<SubSituation>, IXmlSaveLoad {
    public Situation(TechProcess techProcess) {
      this.techProcess = techProcess;
    }
    public TechProcess techProcess { get; private set; }

    /// <summary>
    /// номера режимов работы в которых применимо описание
    /// </summary>
    public int[] modes;
    public int id;
    public string name;
    public string describe;
    public string descriptionAuto;
    public bool bDefault;
    public bool selected;

    /// <summary>
    /// Only OpsSituation and NextOpsSituation entries are searched. A PrevOpsSituation listing the
    /// same id does not make this return true.
    /// </summary>
    public bool ContainsOp(int opId) {
      foreach (SubSituation ss in this) {
        if (ss is OpsSituation || ss is NextOpsSituation) {
          if ((ss as OpBaseSituation).identificators.Contains(opId)) {
            return true;
          }
        }
      }
      return false;
    }

    public void SaveToXml(XmlNode node) {
      node.SetAttributeValueForNode("ID", this.id.ToString());
      node.SetAttributeValueForNode("name", this.name);
      node.SetAttributeValueForNode("description", this.describe);
      node.SetAttributeValueForNode("descriptionAuto", this.descriptionAuto);
      // bool.ToString writes "True" or "False", which matches the "True" comparison in
      // LoadFromXml.
      node.SetAttributeValueForNode("bDefault", (this.bDefault).ToString());
      // Modes are written as one comma-separated attribute and parsed back with the same
      // separator.
      node.SetAttributeValueForNode("Modes", modes.ToSeparatedString(','));

      foreach (SubSituation child in this) {
        XmlNode subSituationNode = node.AddChildNodeToNode("SubSituation");
        child.SaveToXml(subSituationNode);
      }
    }
    public void LoadFromXml(XmlNode node) {
      modes = node.GetStringFromAttributeValue("Modes", "").GetIntList(',').ToArray();
      id = node.GetIntFromAttributeValue("ID", -1);
      name = node.GetStringFromAttributeValue("name", "");
      describe = node.GetStringFromAttributeValue("description", "");
      descriptionAuto = node.GetStringFromAttributeValue("descriptionAuto", "");
      // A missing bDefault attribute counts as true; any value other than "True" counts as false.
      bDefault = node.GetStringFromAttributeValue("bDefault", "True") == "True";
      // RestoreFromXml turns each child node into the matching subclass and throws on an
      // unrecognised name. Items are appended to the current contents.
      foreach (XmlNode child in node.ChildNodes) {
        this.Add(SubSituation.RestoreFromXml(child, techProcess));
      }
    }
  }

  public class SubSituation : TechProcessObject, IXmlSaveLoad {
    public enum Connection {
      And, Or, None
    }

    public string name;
    public Connection connection;
    public string compare;

    /// <summary>
    /// The subclass is chosen by a substring test on the name attribute, checked in the order
    /// below, so the first phrase found wins. For example, a name containing "по вагонам" gives a
    /// WagonSituation. The new object then reads its own data through the virtual LoadFromXml.
    /// </summary>
    public static SubSituation RestoreFromXml(XmlNode node, TechProcess techProcess) {
      SubSituation sub = null;
      string name = node.GetStringFromAttributeValue("name", "");
      if (name.Contains("по путям")) {
        sub = new WaysSituation(techProcess);
      }
      else if (name.Contains("по вагонам")) {
        sub = new WagonSituation(techProcess);
      }
      else if (name.Contains("по локомотивам")) {
        sub = new LocoSituation(techProcess);
      }
      else if (name.Contains("по операциям")) {
        sub = new OpsSituation(techProcess);
      }
      else if (name.Contains("следующая операция")) {
        sub = new NextOpsSituation(techProcess);
      }
      else if (name.Contains("предыдущая операция")) {
        sub = new PrevOpsSituation(techProcess);
      }
      // No phrase matched, so the node cannot be mapped to any subclass and loading stops here.
      if (sub == null) {
        throw new Exception("Неизвестный тип подситуации");
      }
      sub.LoadFromXml(node);
      return sub;
    }

    public SubSituation(TechProcess techProcess)
      : base(techProcess) {
    }

    /// <summary>
    /// The connection is written by its enum member name so that LoadFromXml can match it exactly.
    /// </summary>
    public virtual void SaveToXml(System.Xml.XmlNode node) {
      node.SetAttributeValueForNode("name", name);
      switch (connection) {
        case Connection.And:
          node.SetAttributeValueForNode("connection", "And");
          break;
        case Connection.Or:
          node.SetAttributeValueForNode("connection", "Or");
          break;
        case Connection.None:
          node.SetAttributeValueForNode("connection", "None");
          break;
      }
      node.SetAttributeValueForNode("Compare", compare);
    }

    public virtual void LoadFromXml(System.Xml.XmlNode node) {
      name = node.GetStringFromAttributeValue("name", "");
      compare = node.GetStringFromAttributeValue("Compare", "");
      // name and compare are read first, so they are set even when the connection value is
      // rejected. Only the exact strings None, And and Or are accepted, and a missing attribute
      // throws.
      string connection = node.GetStringFromAttributeValue("connection", "");
      if (connection == "None") {
        this.connection = Connection.None;
        return;
      }
      else if (connection == "And") {
        this.connection = Connection.And;
        return;
      }
      else if (connection == "Or") {
        this.connection = Connection.Or;
        return;
      }
      throw new Exception("Не удалось загрузить тип соединения");
    }
  }

  public class SituationList : List<Situation>, IXmlSaveLoad {
    public SituationList(TechProcess techProcess) {
      this.techProcess = techProcess;
    }
    public TechProcess techProcess { get; private set; }

    public void SaveToXml(XmlNode node) {
      if (node == null) {
        return;
      }
      foreach (Situation child in this) {
        child.SaveToXml(node.AddChildNodeToNode("Situation"));
      }
    }

    public void LoadFromXml(XmlNode node) {
      this.Clear();
      if (node == null) {
        return;
      }
      foreach (XmlNode child in node.ChildNodes) {
        Situation sit = new Situation(techProcess);
        sit.LoadFromXml(child);
        this.Add(sit);
      }
    }
    /// <summary>
    ///ищет описание для режима, в котором есть текущая операция
    /// </summary>
    /// <param name="opId"></param>
    public bool CheckOpForMode(int mode, int opId) {
      // Returns true as soon as any situation whose modes include the given mode also contains the
      // operation. For example, with modes {1, 3}, mode 3 and op 12 listed in an OpsSituation, the
      // result is true.
      foreach (Situation situation in this) {
        if (situation.modes.Contains(mode)) {
          if (situation.ContainsOp(opId)) {
            return true;
          }
        }
      }
      return false;
    }
  }

  /// <summary>
  /// Описание подситуации по вагонам
  /// </summary>
  public class WagonSituation : SubSituation, IXmlSaveLoad {
    public WagonSituation(TechProcess techProcess) : base(techProcess) { }

    /// <summary>
    /// использовать назначения составов
    /// </summary>
    public bool useDestination { get; private set; }
    /// <summary>
    /// Written as the MaxWagoonCount attribute on the Wagoon child; it loads as 0 when absent.
    /// </summary>
    public int maxWagoonCount { get; private set; }
    /// <summary>
    /// Перечень путей, которые должны не превышать суммарный вес состава
    /// </summary>
    public int[] wagoonWayArray { get; private set; }
    /// <summary>
    /// Перечень направлений, по которым заданы максимально допустимые вес и длина составов (если bUseDest = true)
    /// </summary>
    public Dest[] destinations { get; private set; }
    public override void SaveToXml(XmlNode node) {
      base.SaveToXml(node);
      XmlNode child = node.AddChildNodeToNode("Wagoon");
      child.SetAttributeValueForNode("MaxWagoonCount", this.maxWagoonCount.ToString());
      // Written with bool.ToString and read back with GetBoolFromAttributeValue, which defaults to
      // true.
      child.SetAttributeValueForNode("bUseDest", this.useDestination.ToString());

      foreach (int wagoonWay in this.wagoonWayArray) {
        XmlNode left = child.AddChildNodeToNode("WagoonWayList");
        left.SetAttributeValueForNode("Value", wagoonWay.ToString());
      }
      // Only names are stored; on load each name is looked up again.
      foreach (Dest destination in this.destinations) {
        XmlNode right = child.AddChildNodeToNode("DestinationList");
        right.SetAttributeValueForNode("DestinationName", destination.name);
      }

    }
    public override void LoadFromXml(XmlNode node) {
      base.LoadFromXml(node);
      XmlNode child = node.GetChildNodeFromNode("Wagoon");
      this.useDestination = child.GetBoolFromAttributeValue("bUseDest", true);
      this.maxWagoonCount = child.GetIntFromAttributeValue("MaxWagoonCount", 0);
      List<int> ways = new List<int>();
      List<Dest> dests = new List<Dest>();
      // Children other than WagoonWayList and DestinationList are ignored, and a way without a
      // Value loads as -1.
      foreach (XmlNode grandchild in child.ChildNodes) {
        if (grandchild.Name == "WagoonWayList") {
          ways.Add(grandchild.GetIntFromAttributeValue("Value", -1));
        }
        else { if (grandchild.Name == "DestinationList") {
          string attributeValue = grandchild.GetStringFromAttributeValue("DestinationName", "");
          // Names are resolved first among destinations and then among services, so a name present
          // in both resolves to the Destination.
          Destination dest = this.techProcess.stationParameters.destinations.FindByName(attributeValue);
          if (dest == null) {
            Service service = this.techProcess.stationParameters.servicesList.FindByName(attributeValue);
            if (service == null) {
              // The name is in neither list, so loading the whole situation fails.
              throw new Exception("не найдено назначение");
            }
            else {
              dests.Add(service);
            }
          }
          else {
            dests.Add(dest);
          }
        }
        }
      }
      // The arrays are replaced only after every child is read, so a failed lookup leaves the
      // previous arrays in place.
      this.wagoonWayArray = ways.ToArray();
      this.destinations = dests.ToArray();
    }
  }

  /// <summary>
  /// описание условия попадания операций с составом в данную ситуацию
  /// </summary>
  public class WaysSituation : SubSituation, IXmlSaveLoad {
    public WaysSituation(TechProcess techProcess) : base(techProcess) { }

    /// <summary>
    /// ограничение на вес составов на указанных путях станции
    /// </summary>
    public int maxWagoonCount { get; private set; }
    /// <summary>
    /// Перечень путей, которые должны не превышать суммарный вес состава
    /// </summary>
    public int[] wagoonWayArray { get; private set; }

    public override void SaveToXml(XmlNode node) {
      base.SaveToXml(node);
      XmlNode child = node.AddChildNodeToNode("Ways");
      // Stored on the Ways child rather than on the sub-situation node itself.
      child.SetAttributeValueForNode("MaxWagoonCount", maxWagoonCount.ToString());
      foreach (int wagoonWay in this.wagoonWayArray) {
        XmlNode grandchild = child.AddChildNodeToNode("WagoonWayList");
        grandchild.SetAttributeValueForNode("Value", wagoonWay.ToString());
      }

    }

    public override void LoadFromXml(XmlNode node) {
      base.LoadFromXml(node);
      XmlNode child = node.GetChildNodeFromNode("Ways");
      // Defaults to -1 here, whereas WagonSituation defaults the same attribute to 0.
      this.maxWagoonCount = child.GetIntFromAttributeValue("MaxWagoonCount", -1);
      List<int> ways = new List<int>();
      foreach (XmlNode grandchild in child.ChildNodes) {
        if (grandchild.Name == "WagoonWayList") {
          ways.Add(grandchild.GetIntFromAttributeValue("Value", -1));
        }
      }
      this.wagoonWayArray = ways.ToArray();
    }
  }

  public class OpBaseSituation : SubSituation, IXmlSaveLoad {
    public OpBaseSituation(TechProcess techProcess) : base(techProcess) { }

    /// <summary>
    /// перечень профилей операций определенного вида на которых допустимо максимальное количество одновременного совершения операций
    /// </summary>
    public int[] identificators { get; private set; }

    public override void SaveToXml(XmlNode node) {
      base.SaveToXml(node);
      XmlNode child = node.AddChildNodeToNode("Ops");
      // Writes one OperTypes child per id under a single Ops element. OpsSituation later adds its
      // MaxOps attribute to this same element.
      foreach (int id in identificators) {
        XmlNode grandchild = child.AddChildNodeToNode("OperTypes");
        grandchild.SetAttributeValueForNode("Id", id.ToString());
      }
    }

    public override void LoadFromXml(XmlNode node) {
      base.LoadFromXml(node);
      XmlNode child = node.GetChildNodeFromNode("Ops");
      List<int> id = new List<int>();
      // Enumerates every child of Ops regardless of element name. A child without an Id attribute
      // loads as 0.
      foreach (XmlNode grandchild in child) {
        id.Add(grandchild.GetIntFromAttributeValue("Id", 0));
      }
      this.identificators = id.ToArray();
    }
  }

  /// <summary>
  /// описание условия попадания операций с составом в данную ситуацию
  /// если нет ни одного совпадения идентификаторов операции с приведенными идентификаторами,
  /// операция относится к простой операции над составами
  /// </summary>
  public class OpsSituation : OpBaseSituation, IXmlSaveLoad {
    public OpsSituation(TechProcess techProcess) : base(techProcess) { }

    /// <summary>
    /// максимально разрешенное количество операций определенного вида
    /// </summary>
    public int max { get; private set; }

    public override void SaveToXml(XmlNode node) {
      base.SaveToXml(node);
      // Finds the Ops element that base.SaveToXml has just created, so the base call must come
      // first.
      XmlNode child = node.GetChildNodeFromNode("Ops");
      child.SetAttributeValueForNode("MaxOps", this.max.ToString());
    }

    public override void LoadFromXml(XmlNode node) {
      base.LoadFromXml(node);
      XmlNode child = node.GetChildNodeFromNode("Ops");
      // A missing MaxOps attribute loads as -1.
      this.max = child.GetIntFromAttributeValue("MaxOps", -1);
    }
  }

  /// <summary>
  /// Adds nothing to OpBaseSituation; on reload only the phrase in its name attribute selects this
  /// type.
  /// </summary>
  public class NextOpsSituation : OpBaseSituation, IXmlSaveLoad {
    public NextOpsSituation(TechProcess techProcess) : base(techProcess) { }

    public override void SaveToXml(XmlNode node) {
      base.SaveToXml(node);
    }

    public override void LoadFromXml(XmlNode node) {
      base.LoadFromXml(node);
    }
  }

  /// <summary>
  /// As with NextOpsSituation, the type survives a reload only through the name phrase that
  /// RestoreFromXml looks for.
  /// </summary>
  public class PrevOpsSituation : OpBaseSituation, IXmlSaveLoad {
    public PrevOpsSituation(TechProcess techProcess) : base(techProcess) { }

    public override void SaveToXml(XmlNode node) {
      base.SaveToXml(node);
    }

    public override void LoadFromXml(XmlNode node) {
      base.LoadFromXml(node);
    }
  }

  /// <summary>
  /// описание условия попадания операций с составом в данную ситуацию
  /// </summary>
  public class LocoSituation : SubSituation, IXmlSaveLoad {
    public LocoSituation(TechProcess techProcess) : base(techProcess) { }

    /// <summary>
    /// имя парка локомотивов
    /// </summary>
    public string parkName { get; private set; }
    /// <summary>
    /// типы локомотивов
    /// </summary>
    public string[] locomotives { get; private set; }
    /// <summary>
    /// операции
    /// </summary>
    public string[] howToCompare { get; private set; }

    public override void SaveToXml(XmlNode node) {
      base.SaveToXml(node);
      XmlNode child = node.AddChildNodeToNode("Loco");

      XmlNode grandChild = child.AddChildNodeToNode("LocoPark");
      grandChild.SetAttributeValueForNode("name", this.parkName);
      // parkName goes into the single LocoPark element, while each locomotive and each compare
      // sign becomes its own child element.
      foreach (string loco in this.locomotives) {
        grandChild = child.AddChildNodeToNode("Locos");
        grandChild.SetAttributeValueForNode("name", loco);
      }
      foreach (string loco in this.howToCompare) {
        grandChild = child.AddChildNodeToNode("CompareSign");
        grandChild.SetAttributeValueForNode("name", loco);
      }
    }

    public override void LoadFromXml(XmlNode node) {
      base.LoadFromXml(node);
      XmlNode child = node.GetChildNodeFromNode("Loco");
      List<string> locos = new List<string>();
      List<string> signs = new List<string>();
      // If several LocoPark elements appear, the last one wins. Unknown element names are skipped.
      foreach (XmlNode grandchild in child.ChildNodes) {
        if (grandchild.Name == "LocoPark") {
          this.parkName = grandchild.GetStringFromAttributeValue("name", "");
        }
        else { if (grandchild.Name == "Locos") {
          locos.Add(grandchild.GetStringFromAttributeValue("name", ""));
        }
        else { if (grandchild.Name == "CompareSign") {
          signs.Add(grandchild.GetStringFromAttributeValue("name", ""));
        }
        }
        }
      }
      this.locomotives = locos.ToArray();
      this.howToCompare = signs.ToArray();
    }

    /// <summary>
    /// Splits a "park:amount" entry at the first colon: for "P1:3" this returns "P1", and
    /// GetLocoAmount returns "3". Without a colon IndexOf gives -1, so this call throws and
    /// GetLocoAmount returns the whole string.
    /// </summary>
    public string GetLocoParkName(string loco) {
      return loco.Substring(0, loco.IndexOf(':'));
    }
    public string GetLocoAmount(string loco) {
      return loco.Substring(loco.IndexOf(':') + 1);
    }

    /// <summary>
    /// Each compare entry has the form "park:sign". For entries {"P1:&gt;=", "P2:&lt;"} and park
    /// "P2" this returns "&lt;"; a park with no entry gives an empty string.
    /// </summary>
    public string GetCompareSign(string locoParkName) {
      foreach (string sign in howToCompare) {
        string name = sign.Substring(0, sign.IndexOf(':'));
        string s = sign.Substring(sign.IndexOf(':') + 1);
        if (name == locoParkName) {
          return s;
        }
      }
      return "";
    }
  }

  /// <summary>
  /// Carries only the base Ops data; none of the phrases in RestoreFromXml produces this type.
  /// </summary>
  public class EmptySituation : OpBaseSituation, IXmlSaveLoad {
    public EmptySituation(TechProcess techProcess) : base(techProcess) { }
  }

  /// <summary>
  /// класс описывает график прибытия поездов на определенный день
  /// </summary>
  public class DaySchedule : IXmlSaveLoad {
    /// <summary>
    /// если свойство неопределено - то берется из основного графика
    /// </summary>
    public bool isArrivingScheduleRandom = true;
    /// <summary>
    /// The day number, saved as the Day attribute; it loads as 0 when absent.
    /// </summary>
    public int day;

    /// <summary>
    /// Not written to XML, so it keeps whatever value other code assigns.
    /// </summary>
    public Direction direction;
    public ScheduleMatrix scheduleMatrix = new ScheduleMatrix();
    public FixedThreadList fixedThreadList = new FixedThreadList();
    public ScheduleByStreamList scheduleByStreamList = new ScheduleByStreamList();

    /// <summary>
    /// если свойство неопределено - то берется из основного графика
    /// </summary>
    public bool isArrivingScheduleRandomByStream;
    public void SaveToXml(XmlNode node) {
      node.SetAttributeValueForNode("Day", day.ToString());
      // Flags are written as "True" or "False" and loaded by comparing with "True".
      node.SetAttributeValueForNode("IsArrivingScheduleRandom", isArrivingScheduleRandom ? "True" : "False");
      node.SetAttributeValueForNode("IsArrivingScheduleRandomByStream", isArrivingScheduleRandomByStream ? "True" : "False");
      scheduleMatrix.SaveToXml(node.AddChildNodeToNode("ScheduleMatrix"));
      fixedThreadList.SaveToXml(node.AddChildNodeToNode("FixedThreads"));
      scheduleByStreamList.SaveToXml(node.AddChildNodeToNode("ScheduleByStream"));
    }

    public void LoadFromXml(XmlNode node) {
      day = node.GetIntFromAttributeValue("Day", 0);
      isArrivingScheduleRandom = node.GetStringFromAttributeValue("IsArrivingScheduleRandom", "True") == "True";
      // A missing attribute loads as true, although a new instance starts with this flag false.
      isArrivingScheduleRandomByStream = node.GetStringFromAttributeValue("IsArrivingScheduleRandomByStream", "True") == "True";
      // Each nested part reads its own named child. FixedThreadList clears itself even when its
      // child is missing.
      scheduleMatrix.LoadFromXml(node.GetChildNodeFromNode("ScheduleMatrix"));
      fixedThreadList.LoadFromXml(node.GetChildNodeFromNode("FixedThreads"));
      scheduleByStreamList.LoadFromXml(node.GetChildNodeFromNode("ScheduleByStream"));
    }

  }

  /// <summary>
  /// Holds one DaySchedule per DaySchedule child element.
  /// </summary>
  public class DayScheduleList : List<DaySchedule>, IXmlSaveLoad {

    public void SaveToXml(XmlNode node) {
      if (node == null) {
        return;
      }
      foreach (DaySchedule child in this) {
        child.SaveToXml(node.AddChildNodeToNode("DaySchedule"));
      }
    }

    public void LoadFromXml(XmlNode node) {
      // Cleared first, so a missing node leaves an empty list. Every child node becomes a
      // DaySchedule, whatever its name.
      this.Clear();
      if (node == null) {
        return;
      }
      foreach (XmlNode child in node.ChildNodes) {
        DaySchedule dayschedule = new DaySchedule();
        dayschedule.LoadFromXml(child);
        this.Add(dayschedule);
      }

    }

  }
}
