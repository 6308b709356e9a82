using System.Xml;

namespace ArcEngine.Resources
{
    /// <summary>
    /// A named resource that is saved to and loaded from XML.
    /// </summary>
    public abstract class ResourceBase
    {
        private string name;

        /// <summary>
        /// constructor
        /// </summary>
        protected ResourceBase( string name )
        {
            this.name = name;
        }

        /// <summary>
        /// Gets the name of the resource
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Writes the resource
        /// </summary>
        public abstract bool Save( XmlWriter xml );

        /// <summary>
        /// Reads the resource
        /// </summary>
        public abstract bool Load( XmlNode xml );
    }
}
