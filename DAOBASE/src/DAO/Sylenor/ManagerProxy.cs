/*
 * Holds one shared set of resource, certificate, token, property and debug managers plus an XML
 * resolver, which other code reaches through getInstance. The set is filled either by Init with
 * managers supplied by the caller or by InitMW with file, memory and registry defaults. Whichever
 * runs first wins; later calls to either are ignored. The two resolvers give XSLT processing a way
 * to load referenced documents, either through the shared resource manager or straight from an
 * xslt folder beside the application.
 */
using DAO_BASE;
using Elvetia.Sylenor.Contract;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace DAO.Sylenor
{
    public class ManagerProxy
    {
        /*Singleton*/
        static ManagerProxy instance;
        /// <summary>
        /// Lazily falls back to InitMW when neither initializer has run yet, so calling Init after
        /// this point has no effect.
        /// </summary>
        public static ManagerProxy getInstance()
        {
            if (instance == null)
            {
                InitMW();
            }
            return instance;
        }

        IResourceManager xsltManager = null;
        ICertificateManager certManager = null;
        ITokenManager tokenManager = null;
        IPropertiesManager propertiesManager = null;
        IDebugMessageManager debugMessageManager = null;
        IDebugLogManager debugLogManager = null;
        /// <summary>
        /// Kept when Init is used; only InitMW replaces it with XmlMWResolver.
        /// </summary>
        XmlResolver xmlResolver = new XmlManagerResolver();

        private ManagerProxy() { }

        public static void Init(IResourceManager xsltManager, 
            ICertificateManager certManager, ITokenManager tokenManager, IPropertiesManager propertiesManager
            , IDebugMessageManager debugMessageManager, IDebugLogManager debugLogManager)
        {
            // The first initialization fixes every manager, so a second Init or InitMW call leaves
            // the existing instance unchanged.
            if (instance == null)
            {
                instance = new ManagerProxy();
                instance.xsltManager = xsltManager;
                instance.certManager = certManager;
                instance.tokenManager = tokenManager;
                instance.propertiesManager = propertiesManager;
                instance.debugMessageManager = debugMessageManager;
                instance.debugLogManager = debugLogManager;
            }
        }

        public static void InitMW()
        {
            if (instance == null)
            {
                instance = new ManagerProxy();
                instance.xsltManager = new FileResourceManager();
                instance.certManager = new FileCertificateManager();
                instance.tokenManager = new MemoryTokenManager();
                instance.propertiesManager = new RegistryPropertiesManager();
                instance.debugMessageManager = new DebugMessageManager();
                instance.debugLogManager = new DebugLogManager();
                instance.xmlResolver = new XmlMWResolver();
            }
        }

        
        public IResourceManager XsltManager
        {
            get { return xsltManager; }
        }
        public ICertificateManager CertManager
        {
            get { return certManager; }
        }
        public ITokenManager TokenManager
        {
            get { return tokenManager; }
        }
        public IPropertiesManager PropertiesManager
        {
            get { return propertiesManager; }
        }

        public IDebugMessageManager DebugMessageManager
        {
            get { return debugMessageManager; }
        }

        public IDebugLogManager DebugLogManager { get => debugLogManager; }
        public XmlResolver XmlResolver { get => xmlResolver; }
    }
    /// <summary>
    /// Uses base XmlResolver URI resolution and loads documents by their final path segment through
    /// the shared XsltManager.
    /// </summary>
    public class XmlManagerResolver : XmlResolver
    {
        public override System.Net.ICredentials Credentials { set { } }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            // For example, a URI ending in /xslt/common.xsl asks the resource manager for
            // "common.xsl", so any directories in the URI are ignored.
            string fileName = absoluteUri.Segments[absoluteUri.Segments.Length - 1];
            string xmlString = ManagerProxy.getInstance().XsltManager.getResource(fileName);

            StringReader stringReader = new StringReader(xmlString);
            // The absolute URI is passed as the reader's base, so further relative references
            // resolve against it.
            return new XmlTextReader(absoluteUri.ToString(), stringReader);
        }
    }

    public class XmlMWResolver : XmlResolver
    {
        /// <summary>
        /// The credentials setter discards its value; reading is done from local files only.
        /// </summary>
        public override System.Net.ICredentials Credentials { set { } }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {            
            // Reads the whole file as UTF-8 from the local path that ResolveUri produced.
            string xmlString = File.ReadAllText(absoluteUri.LocalPath, Encoding.UTF8);

            StringReader stringReader = new StringReader(xmlString);
            return new XmlTextReader(absoluteUri.ToString(), stringReader);
        }

        public override Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            // Ignores baseUri. For example, with base directory C:\app\ and relative "common.xsl",
            // the result is C:\app\xslt\common.xsl.
            string fileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, System.IO.Path.Combine("xslt", relativeUri));
            return new Uri(fileName);
        }
    }
}
