/*
 * Checks the configuration reading chain against the files in the Configuration folder, editing
 * them in place and restoring them afterwards, then checks schema validation and deserialization
 * on small in-memory documents. Each failing read is expected to reach the caller as a
 * ConfigException whose inner exception tells the cause: a schema error, a missing file, malformed
 * XML or a failed decryption.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using SYVERIO.Common;
using SYVERIO.Connectivity.Mimeto.Utilities;
using SYVERIO.Connectivity.Mimeto.Utilities.ConfigSystem;
using Xunit;

namespace Mimeto.Tests
{
    /// <summary>
    /// Every test that reads or changes the shipped files stays in this class, so xunit never
    /// runs two of them side by side.
    /// </summary>
    public class ConfigReaderTests
    {
        /// <summary>
        /// Resolved from the location of the assembly that holds ConfigReader, so it points at the
        /// folder the tests run from.
        /// </summary>
        private static readonly string Folder = Path.Combine(
            Path.GetDirectoryName(typeof(ConfigReader).Assembly.Location), "Configuration");

        [Fact]
        public void EachConfigIsReadWithItsShippedValues()
        {
            Assert.Equal("en-US", ConfigReader.ApplicationLanguage.SelectSingleNode("/ApplicationLanguage/Language").InnerText);
            Assert.Equal("0011223344556677", ConfigReader.ContinuaSystemIdConfig.SelectSingleNode("/ContinuaSystemIdConfig/SystemId").InnerText);
            Assert.Equal("15", ConfigReader.PauseDurationConfig.SelectSingleNode("/PauseDurationConfig/Minutes").InnerText);
            XmlDocument manifest = ConfigReader.ApplicationManifest;
            Assert.Equal("Mimeto", manifest.SelectSingleNode("/ApplicationManifest/Name").InnerText);
            Assert.Equal("1.0.0.0", manifest.SelectSingleNode("/ApplicationManifest/Version").InnerText);
            Assert.Empty(ConfigReader.FindInvalidConfigFiles());
        }

        [Fact]
        public void BrokenMissingAndNonXmlFilesAreFoundAndRefused()
        {
            string pause = Path.Combine(Folder, "PauseDurationConfig.xml");
            string languageSchema = Path.Combine(Folder, "ApplicationLanguage.xsd");
            string manifest = Path.Combine(Folder, "ApplicationManifest.xml");
            string pauseText = File.ReadAllText(pause);
            string manifestText = File.ReadAllText(manifest);
            // The original texts are read before any change, so the finally block can put them
            // back even when an assertion fails; the other tests read these same files.
            try
            {
                // Well-formed XML whose Minutes is not a number, so only schema validation can
                // refuse it.
                File.WriteAllText(pause, "<PauseDurationConfig><Minutes>soon</Minutes></PauseDurationConfig>");
                File.Move(languageSchema, languageSchema + ".away");
                File.WriteAllText(manifest, "not xml");

                // Assert.Equal compares the sequences element by element, so the expected list
                // also fixes the order in which FindInvalidConfigFiles reports the three files,
                // each named without its folder.
                Assert.Equal(
                    new[] { "ApplicationLanguage.xsd", "PauseDurationConfig.xml", "ApplicationManifest.xml" },
                    ConfigReader.FindInvalidConfigFiles());
                var schemaFailure = Assert.Throws<ConfigException>(() => ConfigReader.PauseDurationConfig);
                Assert.IsType<XmlSchemaValidationException>(schemaFailure.InnerException);
                // The moved schema makes reading the language file fail, and the test accepts an
                // IOException or any exception derived from it.
                var missing = Assert.Throws<ConfigException>(() => ConfigReader.ApplicationLanguage);
                Assert.IsAssignableFrom<IOException>(missing.InnerException);
                var notXml = Assert.Throws<ConfigException>(() => ConfigReader.ApplicationManifest);
                Assert.IsType<XmlException>(notXml.InnerException);
            }
            finally
            {
                File.WriteAllText(pause, pauseText);
                File.Move(languageSchema + ".away", languageSchema);
                File.WriteAllText(manifest, manifestText);
            }
        }

        [Fact]
        public void AnEncryptedConfigEndsInConfigException()
        {
            string pause = Path.Combine(Folder, "PauseDurationConfig.xml");
            string pauseText = File.ReadAllText(pause);
            try
            {
                // An EncryptedData element under the root is expected to send the document through
                // decryption, with the decryption failure kept as the inner exception.
                File.WriteAllText(pause, "<PauseDurationConfig><EncryptedData /></PauseDurationConfig>");

                var error = Assert.Throws<ConfigException>(() => ConfigReader.PauseDurationConfig);
                Assert.IsType<CoSoCryptographyException>(error.InnerException);
            }
            finally
            {
                File.WriteAllText(pause, pauseText);
            }
        }
    }

    public class ConfigurationValidatingReaderTests
    {
        private static XmlDocument Document(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document;
        }

        /// <summary>
        /// Allows only a root Pause element whose content is an integer.
        /// </summary>
        private static readonly XmlDocument Schema = Document(
            "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='Pause' type='xs:int' /></xs:schema>");

        [Fact]
        public void ADocumentIsCheckedAgainstItsSchema()
        {
            ConfigurationValidatingReader.ValidateConfigurationSection(Document("<Pause>5</Pause>"), Schema);

            Assert.Throws<XmlSchemaValidationException>(
                () => ConfigurationValidatingReader.ValidateConfigurationSection(Document("<Pause>five</Pause>"), Schema));
        }

        [Fact]
        public void NullArgumentsAreRefused()
        {
            // The cast gives the null the type XmlNode for overload resolution; each null argument
            // is expected to be refused before any validation.
            Assert.Throws<ArgumentNullException>(
                () => ConfigurationValidatingReader.ValidateConfigurationSection(Document("<Pause>5</Pause>"), (XmlNode)null));
            Assert.Throws<ArgumentNullException>(
                () => ConfigurationValidatingReader.ValidateConfigurationSection(null, Schema));
        }
    }

    public class DeserializerTests
    {
        /// <summary>
        /// XmlSerializer needs this nested type to be public, and XmlRoot maps the Pause root
        /// element to it, so the public field Minutes is read from the Minutes child.
        /// </summary>
        [XmlRoot("Pause")]
        public class Pause
        {
            public int Minutes;
        }

        [Fact]
        public void ADocumentBecomesAnObjectWithItsValues()
        {
            var document = new XmlDocument();
            document.LoadXml("<Pause><Minutes>7</Minutes></Pause>");

            Assert.Equal(7, Deserializer.FromDocument<Pause>(document).Minutes);
            Assert.Throws<ArgumentNullException>(() => Deserializer.FromDocument<Pause>(null));
        }
    }
}
