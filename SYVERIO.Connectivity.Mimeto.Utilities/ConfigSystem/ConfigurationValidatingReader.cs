namespace SYVERIO.Connectivity.Mimeto.Utilities.ConfigSystem
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;

    /// <summary>
    /// Validates xml config files against a xmlschema.
    /// </summary>
    [Feature(Feature.HandleUnrecoverableErrors)]
    [Feature(Feature.ViewHelpInformationForMIMETO)]
    [Feature(Feature.HandleDeviceConnectionAndAssociation)]
    [Feature(Feature.ViewInformationAboutMIMETO)]
    [Feature(Feature.MIMETOIconAndCurrentStatus)]
    public static class ConfigurationValidatingReader
    {
        /// <summary>
        /// Validates a xnl document against an xml schema.
        /// </summary>
        /// <param name="configNode">An xml document representing the config xml document.</param>
        /// <param name="schemaNode">An xml document represnting the schema xml document.</param>
        public static void ValidateConfigurationSection(XmlNode configNode, XmlNode schemaNode)
        {
            // Unlike the other overloads, configNode is not checked here; a null config is
            // reported later, by the XmlSchemaSet overload.
            if (schemaNode == null)
            {
                throw new ArgumentNullException("schemaNode", "schema node cannot be null");
            }

            // read schema as XmlSchema
            XmlSchema schema;
            using (var schemaTextReader = new StringReader(schemaNode.OuterXml))
            {
                // With a null handler, schema syntax errors throw an XmlSchemaException instead of
                // being reported as events.
                schema = XmlSchema.Read(schemaTextReader, null /*no validation event handler*/);
            }

            ValidateConfigurationSection(configNode, schema);
        }

        /// <summary>
        /// Validates a xml document against an xml schema.
        /// </summary>
        /// <param name="configNode">An xml document representing the config xml document.</param>
        /// <param name="schema">An xml schema represnting the xml schema.</param>
        public static void ValidateConfigurationSection(XmlNode configNode, XmlSchema schema)
        {
            if (schema == null)
            {
                throw new ArgumentNullException("schema", "schema node cannot be null");
            }

            var schemaSet = new XmlSchemaSet();
            schemaSet.Add(schema);

            ValidateConfigurationSection(configNode, schemaSet);
        }

        /// <summary>
        /// Validates a xml document against a set of schemas.
        /// </summary>
        /// <param name="configNode">An xml document representing the config xml document.</param>
        /// <param name="set">The schema set to validate aginst.</param>
        public static void ValidateConfigurationSection(XmlNode configNode, XmlSchemaSet set)
        {
            if (configNode == null)
            {
                throw new ArgumentNullException("configNode");
            }

            if (set == null)
            {
                throw new ArgumentNullException("set");
            }

            var settings = new XmlReaderSettings
                {
                    ValidationType = ValidationType.Schema
                };
            // With warnings reported and no ValidationEventHandler, warnings also throw
            // XmlSchemaValidationException, just like errors.
            settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
            settings.Schemas.Add(set);

            // Validation runs over the serialized OuterXml because an in-memory node cannot be fed
            // directly to a validating XmlReader.
            using (var configReader = new StringReader(configNode.OuterXml))
            {
                using (var validator = XmlReader.Create(configReader, settings))
                {
                    // Reading to the end is what drives validation; the first violation throws out
                    // of Read.
                    while (validator.Read())
                    {
                        // Just loop through the doc to validate.
                    }
                }
            }
        }
    }
}
