namespace SYVERIO.Connectivity.Mimeto.Utilities.ConfigSystem
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Schema;
    using SYVERIO.Common;

    /// <summary>Provides validated application configurations on demand.</summary>
    [Feature(Feature.ViewHelpInformationForMIMETO)]
    [Feature(Feature.HandleDeviceConnectionAndAssociation)]
    [Feature(Feature.ViewInformationAboutMIMETO)]
    [Feature(Feature.PauseUnpauseMIMETO)]
    [Feature(Feature.ExitApplication)]
    public static class ConfigReader
    {
        /// <summary>
        /// The application language config.
        /// </summary>
        public static XmlDocument ApplicationLanguage
        {
            // Each access re-reads, decrypts and re-validates the files from disk, so callers get
            // a fresh document every time and any failure throws ConfigException.
            get { return ReadConfig(ConfigFile.ApplicationLanguage); }
        }

        /// <summary>
        /// The continua config.
        /// </summary>
        public static XmlDocument ContinuaSystemIdConfig
        {
            get { return ReadConfig(ConfigFile.ContinuaSystemIdConfig); }
        }

        /// <summary>
        /// The pause duration config.
        /// </summary>
        public static XmlDocument PauseDurationConfig
        {
            get { return ReadConfig(ConfigFile.PauseDurationConfig); }
        }

        /// <summary>
        /// The application manifest config.
        /// </summary>
        public static XmlDocument ApplicationManifest
        {
            get { return ReadConfig(ConfigFile.ApplicationManifest); }
        }

        /// <summary>
        /// Searches config file storage for configurations with errors.
        /// </summary>
        /// <returns>A collection of relative paths to business rule config files with errors.</returns>
        public static IEnumerable<string> FindInvalidConfigFiles()
        {
            // Every ConfigFile member must have a matching .xml and .xsd pair, because the file
            // names come straight from the enum names.
            var configNames = Enum.GetNames(typeof(ConfigFile));

            foreach (var configName in configNames)
            {
                var configFileName = GetFileName(configName, FileType.Xml);
                var schemaFileName = GetFileName(configName, FileType.Schema);

                // A failure in one file is recorded and the loop moves on, so a single call
                // reports every broken file.
                var configResult = CheckIfThrows(() => ReadFile(configFileName));
                if (configResult.Threw)
                {
                    yield return configFileName;
                }

                var schemaResult = CheckIfThrows(() => ReadFile(schemaFileName));
                if (schemaResult.Threw)
                {
                    yield return schemaFileName;
                }

                // The schema check only runs when both files were read, since it needs both
                // documents.
                if (!configResult.Threw && !schemaResult.Threw)
                {
                    var validationResult = CheckIfThrows<object>(() =>
                        {
                            SchemaCheck(configResult.Result, schemaResult.Result);
                            return null;
                        });
                    if (validationResult.Threw)
                    {
                        // A config file can be reported twice, once as unreadable and once as
                        // failing its schema, only if it was read; an unreadable schema reports
                        // the schema, not the config.
                        yield return configFileName;
                    }
                }
            }
        }

        /// <summary>
        /// Executes a delegate which does "risky business" and catches the ConfigException.
        /// </summary>
        /// <typeparam name="TResult">The return type of the delegate.</typeparam>
        /// <param name="action">The delegate to execute. Must only throw ConfigException on error.</param>
        /// <returns>Exceptional information about the result.</returns>
        private static Outcome<TResult> CheckIfThrows<TResult>(UnsafeConfigAction<TResult> action)
            where TResult : class
        {
            // Only ConfigException is caught, so any other exception thrown by the delegate
            // escapes from the enumeration.
            try
            {
                var result = action.Invoke();
                return new Outcome<TResult>(false, result);
            }
            catch (ConfigException)
            {
                // A null Result always goes together with Threw being true, so callers must check
                // Threw before using Result.
                return new Outcome<TResult>(true, null);
            }
        }

        /// <summary>
        /// Reads, validated, decrypt, and verifies a config file. Throws
        /// a configRead error upon error.
        /// </summary>
        /// <param name="configFile">The config file to read.</param>
        /// <returns>An XmlDocument with the contents of the config file.</returns>
        /// <exception cref="ConfigSystem.ConfigException">Thrown when an error occurs reading the config file.</exception>
        private static XmlDocument ReadConfig(ConfigFile configFile)
        {
            var namePrefix = configFile.ToString();
            var configFileName = GetFileName(namePrefix, FileType.Xml);
            var schemaFileName = GetFileName(namePrefix, FileType.Schema);

            // The config is decrypted and verified inside ReadFile before validation, so the
            // schema is applied to the plaintext, not to the encrypted form.
            var doc = ReadFile(configFileName);
            var schema = ReadFile(schemaFileName);
            SchemaCheck(doc, schema);
            return doc;
        }

        /// <summary>
        /// Checks the schema of an xml document.
        /// </summary>
        /// <remarks>
        /// Based on http://msdn.microsoft.com/en-us/library/f330853x(v=vs.100).aspx
        /// <para>Inspired by http://social.msdn.microsoft.com/Forums/vstudio/en-US/50f16336-8024-4e7c-ba54-c4ab0ff7fd10/schema-validation-of-an-inmemory-xml-document?forum=csharpgeneral </para></remarks>
        /// <param name="config">The xml document to recieve a schema check.</param>
        /// <param name="schema">The xml document representing the schema.</param>
        private static void SchemaCheck(XmlDocument config, XmlDocument schema)
        {
            try
            {
                // Only XmlSchemaValidationException is wrapped; other errors, such as a malformed
                // schema raised while reading the schema, pass through without being wrapped.
                ConfigurationValidatingReader.ValidateConfigurationSection(config, schema);
            }
            catch (XmlSchemaValidationException ex)
            {
                throw new ConfigException("Failed schema check.", ex);
            }
        }

        /// <summary>
        /// Returns the absolute filename of a business rule configuration.
        /// </summary>
        /// <param name="namePrefix">The configuration file name prefix.</param>
        /// <param name="type">The configuration type.</param>
        /// <returns>The absolute filename.</returns>
        private static string GetFileName(string namePrefix, FileType type)
        {
            // For example, "PauseDurationConfig" with FileType.Schema gives
            // "PauseDurationConfig.xsd". The result is a bare name, not a path.
            return namePrefix + (type == FileType.Schema ? ".xsd" : ".xml");
        }

        /// <summary>
        /// Reads a file in and returns an XmlDocument.
        /// </summary>
        /// <param name="name">The configuration file to read in.</param>
        /// <returns>An XmlDocument containing the specified config file.</returns>
        /// <exception cref="ConfigSystem.ConfigException">Thrown when file does not exist or an error occurs when reading.</exception>
        private static XmlDocument ReadFile(string name)
        {
            var doc = new XmlDocument();
            // With no resolver, Load does not fetch external entities or DTDs referenced by the
            // file.
            doc.XmlResolver = null;
            try
            {
                // Files are looked up in a Configuration folder next to the executing assembly,
                // not relative to the working directory.
                doc.Load(GetAbsolutePath(Path.Combine("Configuration", name)));
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new ConfigException("Unauthorized.", ex);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new ConfigException("Security error.", ex);
            }
            catch (IOException ex)
            {
                throw new ConfigException("IO Error.", ex);
            }
            catch (XmlException ex)
            {
                throw new ConfigException("Invalid XML.", ex);
            }

            // Decryption and signature checks run only after a successful load; failures there are
            // also turned into ConfigException.
            DecryptAndVerify(doc);

            return doc;
        }

        /// <summary>
        /// Gets the absolute path to a file.
        /// </summary>
        /// <param name="relativePath">The path relative to the current executable.</param>
        /// <returns>The absolute path to the sought file.</returns>
        private static string GetAbsolutePath(string relativePath)
        {
            var path = relativePath;

            if (!Path.IsPathRooted(relativePath))
            {
                var absolute = new Uri(Assembly.GetExecutingAssembly().CodeBase);
            
                var pathFromRoot = Path.GetDirectoryName(absolute.LocalPath);
                if (pathFromRoot == null)
                {
                    // A null directory, as for a root path, falls back to empty, so the relative
                    // path is returned unchanged.
                    pathFromRoot = string.Empty;
                }
                
                path = Path.Combine(pathFromRoot, relativePath);
            }

            return path;
        }

        /// <summary>
        /// Decrypts and verifies the signature of the document if it has one.
        /// </summary>
        /// <remarks>This method removes the encrypted XML nodes from the original document and replaces it with a decrypted version of the nodes.</remarks>
        /// <param name="doc">The document to decrypt and verify the signature of.</param>
        /// <exception cref="ConfigSystem.ConfigException">Thrown when there is an error decrypting the document or validating the signature.</exception>
        private static void DecryptAndVerify(XmlDocument doc)
        {
            Exception error = null;
            // Only the last top-level node is treated as the payload; an unencrypted document
            // passes through without any signature check.
            var dataNode = doc.LastChild;
            
            try
            {
                if (dataNode.SelectSingleNode("EncryptedData") != null)
                {
                    // decrypt
                    var originalNodes = CoSoCryptography.DecryptConfigNode(dataNode);

                    // The encrypted node is swapped for the decrypted nodes before verifying, so
                    // the signature is checked against the plaintext.
                    doc.RemoveChild(dataNode);
                    doc.AppendChild(doc.ImportNode(originalNodes, true));

                    // verify
                    if (DigitalSignature.VerifyXml(doc))
                    {
                        // The signature is removed after it passes, so it does not reach the
                        // schema check or callers.
                        DigitalSignature.DeleteSignature(doc);
                    }
                    else
                    {
                        // This ConfigException is not among the caught types, so it propagates
                        // directly rather than being wrapped.
                        throw new ConfigException("The document signature was invalid.");
                    }
                }
            }
            catch (System.Xml.XPath.XPathException ex)
            {
                error = ex;
            }
            catch (ArgumentException ex)
            {
                error = ex;
            }
            catch (InvalidOperationException ex)
            {
                error = ex;
            }
            catch (CoSoCryptographyException ex)
            {
                error = ex;
            }
            catch (System.Runtime.Serialization.SerializationException ex)
            {
                error = ex;
            }

            // The exceptions are collected and rethrown once, so every listed failure becomes a
            // single ConfigException with the cause kept as the inner exception.
            if (error != null)
            {
                throw new ConfigException("Error decrypting or verifying signature of file.", error);
            }
        }

        /// <summary>
        /// Enumerations for config files that we read.
        /// </summary>
        private enum ConfigFile
        {
            /// <summary>
            /// The application language config.
            /// </summary>
            ApplicationLanguage,

            /// <summary>
            /// The continua config.
            /// </summary>
            ContinuaSystemIdConfig,

            /// <summary>
            /// The pause duration config.
            /// </summary>
            PauseDurationConfig,

            /// <summary>
            /// The application manifest config.
            /// </summary>
            ApplicationManifest
        }

        /// <summary>
        /// Enumerations for config file types we read.
        /// </summary>
        private enum FileType
        {
            /// <summary>
            /// XML file.
            /// </summary>
            Xml,

            /// <summary>
            /// Schema file.
            /// </summary>
            Schema
        }

        /// <summary>Represents an outcome in ConfigReader.CheckIfThrows.</summary>
        /// <typeparam name="TResult">The declared result type from CheckIfThrews.</typeparam>
        [Feature(Feature.HandleUnrecoverableErrors)]
        private sealed class Outcome<TResult>
            where TResult : class
        {
            /// <summary>Whether the call threw an exception.</summary>
            public readonly bool Threw;

            /// <summary>The result from executing the delegate given to CheckIfThrows.</summary>
            public readonly TResult Result;

            /// <summary>Initializes a new instance of the <see cref="Outcome{TResult}"/> class.</summary>
            /// <param name="threw">Whether the call threw an exception.</param>
            /// <param name="result">The return result.</param>
            public Outcome(bool threw, TResult result)
            {
                this.Threw = threw;
                this.Result = result;
            }
        }

        /// <summary>A delegate that conditionally throws an exception.</summary>
        /// <typeparam name="TResult">The expected result type.</typeparam>
        /// <returns>The attained result.</returns>
        private delegate TResult UnsafeConfigAction<TResult>() where TResult : class;
    }
}
