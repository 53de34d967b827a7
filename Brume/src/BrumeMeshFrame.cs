/*
 * Forms a tree of named frames linked by first-child, next-sibling and parent references, each
 * with an optional geometry and initial transformation. The setters do not keep the links
 * consistent with each other, so callers must set parent and sibling links themselves. Find
 * searches the tree by name.
 */
namespace Brume
{
    using System;

    public class BrumeMeshFrame
    {
        private string name;
        private BrumeMatrix initialTransformation;
        private BrumeMeshFrame nextSibling;
        private BrumeMeshFrame firstChild;
        private BrumeMeshFrame parentFrame;
        /// <summary>
        /// The frame can exist without geometry, and the constructor leaves it null.
        /// </summary>
        private BrumeMeshGeometry geometry; // geometry attached to the frame

        public string Name { get { return this.name; } set { this.name = value; } }
        public BrumeMatrix InitialTransformation { get { return this.initialTransformation; } set { this.initialTransformation = value; } }
        public BrumeMeshFrame NextSibling { get { return this.nextSibling; } set { this.nextSibling = value; } }
        public BrumeMeshFrame FirstChild { get { return this.firstChild; } set { this.firstChild = value; } }
        public BrumeMeshFrame ParentFrame { get { return this.parentFrame; } set { this.parentFrame = value; } }
        public BrumeMeshGeometry Geometry { get { return this.geometry; } set { this.geometry = value; } }

        public BrumeMeshFrame(string name)
        {
            this.name = name;
            this.parentFrame = null;
            this.nextSibling = null;
            this.firstChild = null;
            this.geometry = null;
        }

        public BrumeMeshFrame Find(string name)
        {
            // The one-argument overload always compares case-sensitively.
            return Find(name, true);
        }

        public BrumeMeshFrame Find(string name, bool caseSensitive)
        {
            BrumeMeshFrame frame = null;
            // The case-insensitive branch calls ToLower on both names, so a null name on either
            // side throws there, while == tolerates null.
            if ((caseSensitive && this.name == name) ||
                (!caseSensitive && this.name.ToLower() == name.ToLower()))
                frame = this;
            else
            {
                // Siblings are searched before children, so a match in a later sibling's subtree
                // is returned ahead of one among this frame's children. Called on a frame that is
                // not the root, the search covers only this frame, its later siblings and their
                // subtrees. The recursion depth grows with the length of each sibling chain.
                if (this.nextSibling != null)
                    frame = this.nextSibling.Find(name, caseSensitive);
                if (frame == null && this.firstChild != null)
                    frame = this.firstChild.Find(name, caseSensitive);
            }

            // The result is null when no frame in the searched part matches.
            return frame;
        }
    }
}
