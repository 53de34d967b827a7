/*
 * Turns the element list into a Direct3D 9 vertex declaration and, separately, into fixed-function
 * vertex format flags. Adding or removing an element clears Initialized, and Init rebuilds
 * Declaration on the graphic API's device. Within each stream, elements are packed back to back in
 * list order, so the order of AddElement calls fixes each element's byte offset.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX.Direct3D;

namespace Brume
{
    public class DirectX9VertexDeclaration : BrumeVertexDeclaration
    {
        /// <summary>
        /// Null until the first Init; each later Init disposes it and replaces it.
        /// </summary>
        public VertexDeclaration     Declaration;
        /// <summary>
        /// True only from a completed Init until the next AddElement or RemoveElement.
        /// </summary>
        public bool Initialized;
        private Brume brume;

        public  DirectX9VertexDeclaration(Brume brume) : base()
        {
            this.brume = brume;
            this.Initialized = false;
        }

        /// <summary>
        /// Both overloads clear Initialized: the two-argument AddElement of the base calls this
        /// one with index 0.
        /// </summary>
        public override BrumeVertexElement AddElement(int stream, BrumeVertexElementType type, int index)
        {
            BrumeVertexElement result = base.AddElement(stream,type,index);
            Initialized = false;
            return result;
        }
        
        public override void RemoveElement(BrumeVertexElement element)
        {
            base.RemoveElement(element);
            Initialized = false;
        }
        
        public void Init()
        {
            // A running byte offset per stream number, so each stream starts at 0 independently of
            // the others.
            Dictionary<int, short>      offsets = new Dictionary<int, short>();

            // One slot per element, plus one for the end marker that Direct3D requires.
            VertexElement[] velem = new VertexElement[elements.Count + 1];

            int elemCount = 0;
            BrumeVertexElement elem = null;

            for (elemCount = 0; elemCount < elements.Count; elemCount++ )
            {
                elem = elements[elemCount];
                // The offset is taken before the element's size is added: Position, Normal and
                // Diffuse on stream 0 get offsets 0, 12 and 24, for a 28-byte vertex.
                velem[elemCount] = new VertexElement( (short) elem.Stream, 
                                                      GetElementOffset(offsets, elem),
                                                      GetElementType(elem), 
                                                      DeclarationMethod.Default, 
                                                      GetElementUsage(elem), 
                                                      GetElementIndex(elem)
                );
            }

            // The end marker goes right after the last element, since elemCount equals
            // elements.Count once the loop ends.
            velem[elemCount] = VertexElement.VertexDeclarationEnd;
            // The declaration built by an earlier Init is released before it is replaced.
            if (this.Declaration != null)
                this.Declaration.Dispose();
            // The cast requires GraphicApi to be a DirectX9GraphicApi; any other API throws
            // InvalidCastException here.
            this.Declaration = new VertexDeclaration(((DirectX9GraphicApi)this.brume.GraphicApi).device, velem);

            this.Initialized = true;
        }

        /// <summary>
        /// Builds the fixed-function flags from the element types, merging the elements of every
        /// stream; blend weights, blend indices, binormals and tangents add no flag.
        /// </summary>
        public VertexFormats GetFormat()
        {
            // Starts with no flags, so an empty element list returns 0.
            VertexFormats format = 0;


            foreach (BrumeVertexElement elem in this.elements)
            {
                switch (elem.Type)
                {
                    case BrumeVertexElementType.Position:
                        format |= VertexFormats.Position;
                        break;
                    case BrumeVertexElementType.Normal:
                        format |= VertexFormats.Normal;
                        break;
                    case BrumeVertexElementType.Diffuse:
                        format |= VertexFormats.Diffuse;
                        break;
                    case BrumeVertexElementType.Specular:
                        format |= VertexFormats.Specular;
                        break;
                    case BrumeVertexElementType.TexCoords:
                        // Texcoord index n makes the set count n + 1 (Texture1 for index 0). The
                        // count bits are cleared first, so the last set, the highest index, gives
                        // the count.
                        format &= ~VertexFormats.TextureCountMask;
                        // Index 0, as used by the textured meshes, gives Texture1; an index
                        // outside 0 to 7 matches no flag and leaves the count bits cleared.
                        switch (elem.Index + 1)
                        {
                            case 0:
                                break;
                            case 1:
                                format |= VertexFormats.Texture1;
                                break;
                            case 2:
                                format |= VertexFormats.Texture2;
                                break;
                            case 3:
                                format |= VertexFormats.Texture3;
                                break;
                            case 4:
                                format |= VertexFormats.Texture4;
                                break;
                            case 5:
                                format |= VertexFormats.Texture5;
                                break;
                            case 6:
                                format |= VertexFormats.Texture6;
                                break;
                            case 7:
                                format |= VertexFormats.Texture7;
                                break;
                            case 8:
                                format |= VertexFormats.Texture8;
                                break;
                        }
                        break;
                    case BrumeVertexElementType.BlendWeights:
                        break;
                    case BrumeVertexElementType.BlendIndices:
                        break;
                    case BrumeVertexElementType.Binormal:
                        break;
                    case BrumeVertexElementType.Tangent:
                        break;
                }
            }

            return format;
        }

        /// <summary>
        /// Returns where this element starts in its stream, then advances that stream's running
        /// offset by the element's byte size. The sizes agree with GetElementType: 12 for Float3, 8
        /// for Float2, and 4 for Color and Ubyte4.
        /// </summary>
        private short GetElementOffset(Dictionary<int, short> offsets, BrumeVertexElement element)
        {
            short offset = 0;

            // A stream seen for the first time is entered at offset 0.
            if (offsets.ContainsKey(element.Stream))
                offset = offsets[element.Stream];
            else
                offsets.Add(element.Stream, offset);

            switch (element.Type)
            {
                case BrumeVertexElementType.Position:       
                    offsets[element.Stream] += 12;
                    break;
                case BrumeVertexElementType.Normal:
                    offsets[element.Stream] += 12;
                    break;
                case BrumeVertexElementType.Diffuse:
                    offsets[element.Stream] += 4;
                    break;
                case BrumeVertexElementType.Specular:
                    offsets[element.Stream] += 4;
                    break;
                case BrumeVertexElementType.TexCoords:
                    offsets[element.Stream] += 8;
                    break;
                case BrumeVertexElementType.BlendWeights:
                    offsets[element.Stream] += 4;
                    break;
                case BrumeVertexElementType.BlendIndices:
                    offsets[element.Stream] += 4;
                    break;
                case BrumeVertexElementType.Binormal:
                    offsets[element.Stream] += 12;
                    break;
                case BrumeVertexElementType.Tangent:
                    offsets[element.Stream] += 12;
                    break;
            }

            return offset;
        }

        /// <summary>
        /// Maps each element type to its Direct3D data type; a type outside the listed cases falls
        /// back to Float3.
        /// </summary>
        private DeclarationType GetElementType(BrumeVertexElement element)
        {
            switch (element.Type)
            {
                case BrumeVertexElementType.Position:
                    return DeclarationType.Float3;
                case BrumeVertexElementType.Normal:
                    return DeclarationType.Float3;
                case BrumeVertexElementType.Diffuse:
                    return DeclarationType.Color;
                case BrumeVertexElementType.Specular:
                    return DeclarationType.Color;
                case BrumeVertexElementType.TexCoords:
                    return DeclarationType.Float2;
                case BrumeVertexElementType.BlendWeights:
                    return DeclarationType.Ubyte4;
                case BrumeVertexElementType.BlendIndices:
                    return DeclarationType.Ubyte4;
                case BrumeVertexElementType.Binormal:
                    return DeclarationType.Float3;
                case BrumeVertexElementType.Tangent:
                    return DeclarationType.Float3;
            }

            return DeclarationType.Float3;
        }

        /// <summary>
        /// Diffuse and Specular both map to Color usage; GetElementIndex tells them apart.
        /// </summary>
        private DeclarationUsage GetElementUsage(BrumeVertexElement element)
        {
            switch (element.Type)
            {
                case BrumeVertexElementType.Position:
                    return DeclarationUsage.Position;
                case BrumeVertexElementType.Normal:
                    return DeclarationUsage.Normal;
                case BrumeVertexElementType.Diffuse:
                    return DeclarationUsage.Color;
                case BrumeVertexElementType.Specular:
                    return DeclarationUsage.Color;
                case BrumeVertexElementType.TexCoords:
                    return DeclarationUsage.TextureCoordinate;
                case BrumeVertexElementType.BlendIndices:
                    return DeclarationUsage.BlendIndices;
                case BrumeVertexElementType.BlendWeights:
                    return DeclarationUsage.BlendWeight;
                case BrumeVertexElementType.Binormal:
                    return DeclarationUsage.BiNormal;
                case BrumeVertexElementType.Tangent:
                    return DeclarationUsage.Tangent;
            }

            return DeclarationUsage.Position;
        }

        /// <summary>
        /// Gives the usage index: Diffuse is color 0 and Specular is color 1 whatever their Index,
        /// while every other type keeps its own Index, so a second texcoord set at Index 1 becomes
        /// TextureCoordinate 1.
        /// </summary>
        private byte GetElementIndex(BrumeVertexElement element)
        {
            switch (element.Type)
            {
                case BrumeVertexElementType.Diffuse:
                    return 0;
                case BrumeVertexElementType.Specular:
                    return 1;
                default:
                    return (byte) element.Index;
            }
        }
    }
}
