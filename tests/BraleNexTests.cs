using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BraleNex;
using Xunit;

namespace StationReports.Tests
{
    public class BraleNexTests
    {
        private static ReportSettings Settings(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return new ReportSettings(doc.DocumentElement);
        }

        private const string SettingsXml = @"<Settings station=""Тестовая"">
  <Report Name=""Обобщенные &quot;узкие места&quot; технологии"">
    <E Name=""Прибытие"" Num=""1, x,3"" />
    <E Name=""Отправление"" Num=""2"" />
  </Report>
  <Report Name=""&quot;Узкие места&quot; технологии""><E Name=""Прибытие 1"" Num=""1"" /><E Name=""Отправление 2"" Num=""2"" /></Report>
  <Report Name=""&quot;Узкие места&quot; структуры"">
    <E Group=""Пути"" Name=""Путь 1"" Log=""1"" /><E Name=""Путь 1 и парк"" Log=""1"" Bu=""2"" /><E Name=""Фиксатор"" F=""3"" /><E Name=""Локомотив"" Loco=""4"" />
  </Report>
  <Report Name=""Группировка по районам"">
    <E Name=""Приемный парк""><Part Name=""Прием"" Nums=""1,3"" /></E>
    <E Name=""Отправочный парк""><Part Name=""Отправление"" Nums=""2"" /></E>
  </Report>
</Settings>";

        [Fact]
        public void ReportSettingsBuildDictionariesAndLinkGrouping()
        {
            ReportSettings settings = Settings(SettingsXml);

            Assert.Equal("Тестовая", settings.Station);
            Assert.Equal(4, settings.Count);
            Assert.Equal(new[] { 1, 3, 2 }, settings.generalizedOperationsByOperationNumberDictionary.Keys);
            ReportDescriptionElement arrival = settings.generalizedOperationsByNameDictionary["Прибытие"];
            Assert.Equal(new[] { 1, 3 }, arrival.Nums);
            Assert.Same(arrival, settings.generalizedOperationsByOperationNumberDictionary[3]);
            Assert.Equal(new[] { 1, 2 }, settings.operationsByOperationNumberDictionary.Keys);
            Assert.Equal("Путь 1", settings.logDictionary.Single().Value.Name);
            Assert.Equal((2, 3, 4), (settings.buDictionary.Single().Key, settings.fixDictionary.Single().Key, settings.locoDictionary.Single().Key));

            Assert.Equal(("Приемный парк", "Прием"), (arrival.SubsystemName, arrival.TypeName));
            ReportDescriptionElement departure = settings.generalizedOperationsByNameDictionary["Отправление"];
            Assert.Equal(("Отправочный парк", "Отправление"), (departure.SubsystemName, departure.TypeName));
        }

        [Fact]
        public void ReportSettingsRefuseGroupingOfUnknownOperationAndRepeatedNames()
        {
            Assert.Throws<KeyNotFoundException>(() => Settings(SettingsXml.Replace("Nums=\"2\"", "Nums=\"9\"")));
            Assert.Throws<System.ArgumentException>(() => Settings(SettingsXml.Replace("Name=\"Отправление\" Num", "Name=\"Прибытие\" Num")));
        }
    }
}
