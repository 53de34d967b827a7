/*
 * Keeps an ordered list of vertex elements that subclasses turn into an API-specific declaration.
 * AddElement appends, so the order of calls sets the order of the elements.
 */
using System;
using System.Collections.Generic;

namespace Brume
{
    public class BrumeVertexDeclaration
    {
        protected List<BrumeVertexElement>  elements = new List<BrumeVertexElement>(3);
        
        public  BrumeVertexDeclaration()
        {
        }

        public virtual BrumeVertexElement AddElement(int stream, BrumeVertexElementType type, int index)
        {
            BrumeVertexElement elem = new BrumeVertexElement(stream, type, index);

            this.elements.Add(elem);
            return elem;
        }

        /// <summary>
        /// Same as the three-argument form with usage index 0, so an override of that form applies
        /// here too.
        /// </summary>
        public virtual BrumeVertexElement AddElement(int stream, BrumeVertexElementType type)
        {
            return this.AddElement(stream, type, 0);
        }

        public virtual void RemoveElement(BrumeVertexElement element)
        {
            this.elements.Remove(element);
        }

        /// <summary>
        /// Returns a new list, which is empty when no element has the given type.
        /// </summary>
        public List<BrumeVertexElement> FindElements(BrumeVertexElementType type)
        {
            List<BrumeVertexElement>    foundElements = new List<BrumeVertexElement>(1);

            foreach (BrumeVertexElement e in this.elements)
                if (e.Type == type)
                    foundElements.Add(e);
            
            return foundElements;
        }
    }
}
