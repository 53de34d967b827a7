/*
 * Parses a binary model file of nested sections into a DffObject tree of clumps, frame lists,
 * geometries, materials, textures, atomics and skin data. load opens the file and passes the whole
 * stream to loadSections. loadSections reads one section header at a time, fills the object for
 * that type, and recurses into container sections with a narrower end offset. Every section writes
 * into the current entries: the last clump, its last geometry, and that geometry's last material
 * and texture. Parents must therefore come before their children in the stream. Offsets are
 * tracked by hand, and any unread tail of a section is skipped so the next header lines up.
 */
namespace Brume
{
  using System;
  using System.Windows.Forms;
  using System.IO;

  /// <summary>
  /// Has only static members: callers use load, which drives the private recursive loadSections.
  /// </summary>
  public class Dff
  {

	/// <summary>
	/// Reads consecutive sections from br until offset reaches size, filling dffObject. offset is
	/// the byte position at entry and is passed by value, so each call keeps its own copy and the
	/// caller moves its own offset past the section after recursion returns. level only sets the
	/// debug indentation. parentSection is the type of the enclosing section, or -1 at top level,
	/// and decides how data and string sections are read. The ref parameter lets every recursion
	/// level update the same DffObject the caller holds.
	/// </summary>
	private static void loadSections(BinaryReader br, int offset, long size, int level, long parentSection, ref DffObject dffObject)
	{
		SectionHeader sectionHeader;
		// Indentation prefix for log lines, three spaces per nesting level; it stays empty when
		// debug logging is off, so no string building happens then.
		String blank = "";
		String sect = "";
		sectionHeader = new SectionHeader();
		// Offset just after the current section's header. offset minus this value is the number of
		// payload bytes consumed, which the end of the loop compares with sectionSize.
		int BeginOffset = 0;

		if(BrumeLog.isDebug)
			for(int i=0;i<level;i++)
				blank+="   ";

		// Each pass handles one section: it reads the header, acts on the type, recurses into
		// children for containers, then skips any unread payload. The loop stops when offset
		// reaches size or fewer than 12 bytes remain before size (size 100 with offset 92 leaves
		// 8). It also stops when the header just read was all zeros in type, size, unknown and
		// version.
		do
		{
			// The header read returns its byte count, which is added to offset so that offset now
			// points at the payload.
			offset += sectionHeader.read(br);
			BeginOffset = offset;
			if(BrumeLog.isDebug)
			{
				// Enum.GetName gives null for a type with no DFFConsts member, so unknown section
				// types log an empty name next to their numeric value.
				sect = Enum.GetName(typeof(DFFConsts), sectionHeader.sectionType);

				BrumeLog.debug("Dff.loadSections", blank + " offset " + offset + " level " + level +
									" header[section = " + sect + "(" +
									sectionHeader.sectionType + "), section size = " +
									sectionHeader.sectionSize +
									", unknown = " + sectionHeader.unknown +
									", dff version = " + sectionHeader.versionNumber + "]");
			}

			// Cases that consume nothing here leave their payload to the recursion step below.
			// Cases that read a payload here are leaf types excluded from that step, so no byte is
			// counted twice.
			switch((DFFConsts)sectionHeader.sectionType)
			{
				// Pure containers: their payload is a list of child sections, handled entirely by
				// the recursive call after the switch.
				case DFFConsts.rwEXTENSION:
				case DFFConsts.rwMATERIALLIST:
				case DFFConsts.rwFRAMELIST:
				case DFFConsts.rwLIGHT:
				case DFFConsts.rwGEOMETRYLIST:
					break;
				// Opens a new texture on the current material by raising the count first and
				// storing a new TextureInfo at count-1. That slot must fit inside the TextureInfos
				// array, which was sized from textureCount when the material's data was read, so
				// that data section has to come before its texture sections.
				case DFFConsts.rwTEXTURE:
					dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].nbrTextures++;
					dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].TextureInfos[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].nbrTextures-1] = new TextureInfo();
					break;
				// Only moves the current material index forward. The entry is not created here, so
				// materials must already hold an entry at that index, filled by the material list
				// data read earlier.
				case DFFConsts.rwMATERIAL:
					dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials++;
					break;
				// Starts a new atomic on the current clump at index nbrAtomics-1; its fields are
				// filled when the atomic's data child arrives.
				case DFFConsts.rwATOMIC:
					dffObject.clumps[dffObject.nbrClumps-1].nbrAtomics++;
					dffObject.clumps[dffObject.nbrClumps-1].atomics[dffObject.clumps[dffObject.nbrClumps-1].nbrAtomics-1] = new Atomic();
					break;
				// A string of 1000 bytes or more is only logged, not rejected; the full
				// sectionSize bytes are still read and converted.
				case DFFConsts.rwSTRING:
					if(sectionHeader.sectionSize >= 1000)
					{
						BrumeLog.error("Dff.loadSections", "value of rwString extends 1000 car buffer");
					}

                    // Reads the whole payload and moves offset past it, so the correction at the
                    // end of the loop finds nothing left to skip.
                    String s = BrumeTools.BytesToString(br.ReadBytes((int)sectionHeader.sectionSize));
					offset += (int) sectionHeader.sectionSize;

                    // Inside a texture, the first string becomes texName and a later one becomes
                    // maskName. The null check on texName tells them apart, which relies on the
                    // TextureInfo opened by the texture case having no texName yet. Strings under
                    // any other parent are only logged.
                    if (parentSection == (int)DFFConsts.rwTEXTURE)
                    {
                        if (dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].TextureInfos[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].nbrTextures-1].texName != null)
                        {
                            dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.materials[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.nbrMaterials - 1].TextureInfos[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.materials[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.nbrMaterials - 1].nbrTextures - 1].maskName = s;
                            if (BrumeLog.isDebug)
                                BrumeLog.debug("Dff.loadSections", blank + " texture.maskName : " + dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.materials[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.nbrMaterials - 1].TextureInfos[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.materials[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.nbrMaterials - 1].nbrTextures - 1].maskName);
                        }
                        else
                        {
                            dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.materials[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.nbrMaterials - 1].TextureInfos[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.materials[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.nbrMaterials - 1].nbrTextures - 1].texName = s;
                            if (BrumeLog.isDebug)
                                BrumeLog.debug("Dff.loadSections", blank + " texture.texName : " + dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.materials[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.nbrMaterials - 1].TextureInfos[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.materials[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].materialList.nbrMaterials - 1].nbrTextures - 1].texName);
                        }
                    }
                    else if(BrumeLog.isDebug)
                        BrumeLog.debug("Dff.loadSections", blank + " string value = " + s);
					break;
				// A new geometry becomes the current one. init runs before its data, material list
				// or skin children write into it.
				case DFFConsts.rwGEOMETRY:
					dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries++;
					dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1] = new Geometry();
					dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].init();
					break;
				// A new clump becomes the current one for every later section and keeps the
				// version from this header. The entry at the new index is initialised in place
				// rather than created, so clumps must already hold entries up to that index.
				case DFFConsts.rwCLUMP:
					dffObject.nbrClumps++;
					dffObject.clumps[dffObject.nbrClumps-1].init();
					dffObject.clumps[dffObject.nbrClumps-1].versionNumber = sectionHeader.versionNumber;
					break;
				// Each bone animation section fills the next animsInfos slot. That array was sized
				// to frameCount by the frame list data, so no more such sections than frames may
				// appear. read returns the bytes it consumed.
				case DFFConsts.rwHANIM:
					dffObject.clumps[dffObject.nbrClumps-1].frameList.nbrAnimsInfos++;
				    offset+= dffObject.clumps[dffObject.nbrClumps-1].frameList.animsInfos[dffObject.clumps[dffObject.nbrClumps-1].frameList.nbrAnimsInfos-1].read(br);
				    if (BrumeLog.isDebug)
				        BrumeLog.debug("Dff.loadSections", blank + " Bone Id  = " + dffObject.clumps[dffObject.nbrClumps - 1].frameList.animsInfos[dffObject.clumps[dffObject.nbrClumps - 1].frameList.nbrAnimsInfos - 1].boneID + " Nbr Bones = " + dffObject.clumps[dffObject.nbrClumps - 1].frameList.animsInfos[dffObject.clumps[dffObject.nbrClumps - 1].frameList.nbrAnimsInfos - 1].nbrBones);
				    // Per-bone id, number and type are logged only at kernel level, and only when
				    // the record lists at least one bone.
				    if (BrumeLog.isKernel && dffObject.clumps[dffObject.nbrClumps - 1].frameList.animsInfos[dffObject.clumps[dffObject.nbrClumps - 1].frameList.nbrAnimsInfos - 1].nbrBones>0)
				    {
				        for (int i = 0;
				            i < dffObject.clumps[dffObject.nbrClumps - 1].frameList.animsInfos[dffObject.clumps[dffObject.nbrClumps - 1].frameList.nbrAnimsInfos - 1].nbrBones; i++)
				        {
				            BoneDesc bone = dffObject.clumps[dffObject.nbrClumps - 1].frameList.animsInfos[dffObject.clumps[dffObject.nbrClumps - 1].frameList.nbrAnimsInfos - 1].bones[i];
				            BrumeLog.kernel("Dff.loadSections",
				                            blank + "   Bone Id  = " + bone.id);
				            BrumeLog.kernel("Dff.loadSections",
				                            blank + "   Bone No  = " + bone.no);
				            BrumeLog.kernel("Dff.loadSections",
				                            blank + "   Bone Type  = " + Enum.GetName(typeof (BoneType), bone.type));
				        }
				    }
					break;
				// Frame names fill frameNames in arrival order. The array was sized to frameCount
				// by the frame list data, which must therefore come first.
				case DFFConsts.rwFRAME:
					dffObject.clumps[dffObject.nbrClumps-1].frameList.nbrFrameNames++;
					if(sectionHeader.sectionSize >= 1000)
					{
						BrumeLog.error("Dff.loadSections", "value of rwFrame extends 1000 car buffer");
					}
					// As with strings, the payload is read whole and offset moves past it; a size
					// of 1000 or more is only logged.
					byte[] bytes = br.ReadBytes((int) sectionHeader.sectionSize);
					offset += (int) sectionHeader.sectionSize;
					dffObject.clumps[dffObject.nbrClumps-1].frameList.frameNames[dffObject.clumps[dffObject.nbrClumps-1].frameList.nbrFrameNames-1] = BrumeTools.BytesToString(bytes);

					if(BrumeLog.isDebug)
						BrumeLog.debug("Dff.loadSections", blank + " value = " + dffObject.clumps[dffObject.nbrClumps-1].frameList.frameNames[dffObject.clumps[dffObject.nbrClumps-1].frameList.nbrFrameNames-1]);

					break;
				// A data section has no layout of its own: the enclosing type in parentSection
				// picks the reader that parses it, and under any other parent the payload is
				// skipped.
				case DFFConsts.rwDATA:
					if(parentSection == (int)DFFConsts.rwCLUMP)
					{
						// A clump may carry more than one data section. read handles the first and
						// readExtData handles the later ones, chosen by mainDataWasRead.
						if (dffObject.clumps[dffObject.nbrClumps - 1].mainDataWasRead)
						{
							offset += dffObject.clumps[dffObject.nbrClumps - 1].readExtData(br);
						}
						else
						{
							offset += dffObject.clumps[dffObject.nbrClumps - 1].read(br);

							if (BrumeLog.isDebug)
								BrumeLog.debug("Dff.loadSections", blank + " clump.data.objectCount = " +
													dffObject.clumps[dffObject.nbrClumps - 1].objectCount);
						}
					}
					else if(parentSection == (int)DFFConsts.rwFRAMELIST)
					{
						// The frame list data supplies frameCount, which sizes three parallel
						// arrays before the per-frame records are read in order.
						offset += dffObject.clumps[dffObject.nbrClumps-1].frameList.read(br);
						if(BrumeLog.isDebug)
							BrumeLog.debug("Dff.loadSections", blank + " clump.framelist.data.frameCount = " +
                                dffObject.clumps[dffObject.nbrClumps - 1].frameList.frameCount);

						// Replacing these arrays drops any earlier frame names or animation
						// records of this clump, so the frame list data must come before the frame
						// and bone animation sections.
						dffObject.clumps[dffObject.nbrClumps-1].frameList.frameInformations = new FrameInformation[dffObject.clumps[dffObject.nbrClumps-1].frameList.frameCount];
						dffObject.clumps[dffObject.nbrClumps-1].frameList.frameNames = new string[dffObject.clumps[dffObject.nbrClumps-1].frameList.frameCount];
						dffObject.clumps[dffObject.nbrClumps-1].frameList.animsInfos = new AnimInfo[dffObject.clumps[dffObject.nbrClumps-1].frameList.frameCount];

						// Frame records are read back to back, one per frame, each adding its byte
						// count to offset; a frameCount of 0 reads none.
						for(int i=0;i<dffObject.clumps[dffObject.nbrClumps-1].frameList.frameCount;i++)
						{
							offset += dffObject.clumps[dffObject.nbrClumps-1].frameList.frameInformations[i].read(br);

						}

						if(BrumeLog.isDebug)
						for(int i=0;i<dffObject.clumps[dffObject.nbrClumps-1].frameList.frameCount;i++)
						{
							FrameInformation frameInformation = dffObject.clumps[dffObject.nbrClumps-1].frameList.frameInformations[i];

							BrumeLog.debug("Dff.loadSections", blank + 
								" clump.framelist.data.frame"+i+".rotationMatrix["+frameInformation.m11.ToString("0.00")
								+" "+frameInformation.m12.ToString("0.00")
								+" "+frameInformation.m13.ToString("0.00")
								+","+frameInformation.m21.ToString("0.00")
								+" "+frameInformation.m22.ToString("0.00")
								+" "+frameInformation.m23.ToString("0.00")
								+","+frameInformation.m31.ToString("0.00")
								+" "+frameInformation.m32.ToString("0.00")
								+" "+frameInformation.m33.ToString("0.00")+"]");
                            BrumeLog.debug("Dff.loadSections", blank + 
								" clump.framelist.data.frame"+i+".coordinates["+frameInformation.coordX.ToString("0.00")
								+" "+frameInformation.coordY.ToString("0.00")
								+" "+frameInformation.coordZ.ToString("0.00")+"]");
                            BrumeLog.debug("Dff.loadSections", blank + 
								" clump.framelist.data.frame"+i+".parentFrame = "+frameInformation.parentFrame);
                            BrumeLog.debug("Dff.loadSections", blank + 
								" clump.framelist.data.frame"+i+".unknown = "+frameInformation.unknown);

						}
					}
					else if(parentSection == (int)DFFConsts.rwGEOMETRYLIST)
					{
						// Supplies geometryCount only; the geometries themselves are created one
						// at a time by the geometry case.
						offset +=  dffObject.clumps[dffObject.nbrClumps-1].geometryList.read(br);
						if(BrumeLog.isDebug)
							BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.data.geometryCount = " + 
							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometryCount);
					}
					else if(parentSection == (int)DFFConsts.rwGEOMETRY)
					{
						// The geometry payload is read in a fixed order that matches the stream.
						// The order is: base header, optional lighting, optional per-vertex
						// colours, optional texture coordinates, faces, bounding info, vertices,
						// then optional normals. Reordering these reads would misalign every later
						// field.
						offset+= dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].read(br);

						if(BrumeLog.isDebug)
						{
							BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.flags = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].flags);
                            BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.unknown = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].unknown);
                            BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.triangleCount = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].triangleCount);
                            BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.vertexCount = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount);
                            BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.morphTargetCount = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].morphTargetCount);
						
										}
						// Only these two version numbers carry a lighting block after the base
						// header. hasLightHeader records which case applied.
						if(sectionHeader.versionNumber == 0x0C02 || sectionHeader.versionNumber == 0x0800)
						{
							if(BrumeLog.isDebug)
								BrumeLog.debug("Dff.loadSections", blank + " version = " + sectionHeader.versionNumber + ". light header");
							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].hasLightHeader = true;
							offset+= dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].readLight(br);
							if(BrumeLog.isDebug)
							{
								BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.ambient = " + 
									dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].ambient);
                                BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.diffuse = " + 
									dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].diffuse);
                                BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.specular = " + 
									dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].specular);
							}
						}
						else
							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].hasLightHeader = false;
						// Flag for color informations.
						if((dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].flags & (int)DFFObjectConsts.rwOBJECT_VERTEX_COLOR) != 0)
						{
							if(BrumeLog.isDebug)
								BrumeLog.debug("Dff.loadSections", blank + " flag . color information offset = " +  offset);
						
							// When the vertex colour flag is set there is one colour record per
							// vertex, so the array is sized to vertexCount. Otherwise no bytes are
							// read and hasColorInfo is cleared.
							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].colorInfos = new ColorInfo[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount];
							for(int i=0;i<dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount;i++)
							{
								offset+= dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].colorInfos[i].read(br);
							}
							if(BrumeLog.isKernel)
							for(int i=0;i<dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount;i++)
							{
								ColorInfo colorInfo = dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].colorInfos[i];
								BrumeLog.kernel("Dff.loadSections", blank + " red = " + colorInfo.red + ", green = " + colorInfo.green + ", blue = " + colorInfo.blue + ", alpha = " + colorInfo.alpha);
							}

							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].hasColorInfo = true;
						}
						else
							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].hasColorInfo = false;

						
						if((dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].flags & (int)DFFObjectConsts.rwOBJECT_VERTEX_UV) != 0)
						{
							if(BrumeLog.isDebug)
								BrumeLog.debug("Dff.loadSections", blank + " flag . texture mapping information offset = " +  offset);
						
							// Texture coordinates follow the same rule: one record per vertex when
							// the UV flag is set, none otherwise, with hasTextureInfo set to
							// match.
							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].textureMappings = new TextureMapping[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount];
							for(int i=0;i<dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount;i++)
							{
								offset+= dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].textureMappings[i].read(br);
							}
							if(BrumeLog.isKernel)
							for(int i=0;i<dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount;i++)
							{
								TextureMapping textureMapping = dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].textureMappings[i];
								BrumeLog.kernel("Dff.loadSections", blank + " tu = " + textureMapping.tu + " , tv = " + textureMapping.tv);
							}

							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].hasTextureInfo = true;
						}
						else
							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].hasTextureInfo = false;


						if(BrumeLog.isDebug)
							BrumeLog.debug("Dff.loadSections", blank + " Faces information offset = " +  offset);
						
						// Faces are always present, one record per triangle: a geometry with
						// triangleCount 3 reads three face records.
						dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].faceInfos = new FaceInfo[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].triangleCount];
						for(int i=0;i<dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].triangleCount;i++)
						{
							offset+= dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].faceInfos[i].read(br);
						}
						if(BrumeLog.isKernel)
						for(int i=0;i<dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].triangleCount;i++)
						{
							FaceInfo faceInfo = dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].faceInfos[i];
							BrumeLog.kernel("Dff.loadSections", blank + " Vertex2 = " + faceInfo.Vertex2 + ", Vertex1 = " + faceInfo.Vertex1 + ", Flags = " + faceInfo.Flags + ", Vertex3 = " + faceInfo.Vertex3);
						}

						if(BrumeLog.isDebug)
							BrumeLog.debug("Dff.loadSections", blank + " Bounding information offset = " +  offset);
						// Bounding info always sits between the faces and the vertex positions and
						// is always read.
						offset+= dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].boundingInfo.read(br);
						if(BrumeLog.isDebug)
						{
							BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.boundingSphereX = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].boundingInfo.BoundingSphereX);
                            BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.boundingSphereY = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].boundingInfo.BoundingSphereY);
                            BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.boundingSphereZ = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].boundingInfo.BoundingSphereZ);
                            BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.boundingSphereRadius = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].boundingInfo.BoundingSphereRadius);
                            BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.hasPosition = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].boundingInfo.HasPosition);
                            BrumeLog.debug("Dff.loadSections", blank + " clump.geometryList.geometry.data.hasNormals = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].boundingInfo.HasNormals);

						}

						if(BrumeLog.isDebug)
							BrumeLog.debug("Dff.loadSections", blank + " Vertex information offset = " +  offset);

						// Positions are always read, one per vertex. For example, with vertexCount
						// 4 and the colour and UV flags set, four colour and four UV records came
						// before the faces, and four positions are read here.
						dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexInfos = new VertexInfo[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount];
						for(int i=0;i<dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount;i++)
						{
							offset+= dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexInfos[i].read(br);
						}

						if(BrumeLog.isKernel)
						for(int i=0;i<dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount;i++)
                        {
                            VertexInfo vertexInfo = dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].vertexInfos[i];
                            BrumeLog.kernel("Dff.loadSections", blank + " X = " + vertexInfo.X + ", Y = " + vertexInfo.Y + ", Z = " + vertexInfo.Z);
						}

						// Flag for normal informations.
						if((dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].flags & (int)DFFObjectConsts.rwOBJECT_VERTEX_NORMAL) != 0)
						{
							if(BrumeLog.isDebug)
								BrumeLog.debug("Dff.loadSections", blank + " flag . normal information offset = " +  offset);

							// Normals come last, one per vertex, and only when the normal flag is
							// set; hasNormalInfo records the outcome.
							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].normalInfos = new NormalInfo[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount];
							for(int i=0;i<dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount;i++)
							{
								offset+= dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].normalInfos[i].read(br);
							}
							if(BrumeLog.isKernel)
							for(int i=0;i<dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].vertexCount;i++)
                            {
                                NormalInfo normalInfo = dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].normalInfos[i];
                                BrumeLog.kernel("Dff.loadSections", blank + " X = " + normalInfo.X + ", Y = " + normalInfo.Y + ", Z = " + normalInfo.Z);
							}

							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].hasNormalInfo = true;
						}
						else
							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].hasNormalInfo = false;
						
			
					}
					else if(parentSection == (int)DFFConsts.rwMATERIALLIST)
					{
						// Reads the current geometry's material count; the material case then
						// moves through the materials one at a time.
						offset += dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.read(br);
						if(BrumeLog.isDebug)
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.materialCount = " + 
							dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materialCount);
					}
					else if(parentSection == (int)DFFConsts.rwMATERIAL)
					{
						// Fills the current material and then sizes its TextureInfos from
						// textureCount, which caps how many texture sections may follow for this
						// material.
						offset += dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].read(br);
						dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].TextureInfos = new TextureInfo[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].textureCount];

						if(BrumeLog.isDebug)
						{
							int imat = dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1;
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.material"+imat+".Unknown1 = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].Unknown1);
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.material"+imat+".r = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].r);
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.material"+imat+".g = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].g);
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.material"+imat+".b = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].b);
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.material"+imat+".a = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].a);
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.material"+imat+".Unknown2 = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].Unknown2);
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.material"+imat+".textureCount = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].textureCount);
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.material"+imat+".Unknown3 = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].Unknown1);
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.material"+imat+".Unknown4 = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].Unknown1);
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.material"+imat+".Unknown5 = " + 
								dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].Unknown1);
							
						}
						
					}
					else if(parentSection == (int)DFFConsts.rwTEXTURE)
					{
						// Texture data fills the TextureInfo most recently opened by the texture
						// case, then logs its filter mode and alpha flag.
						offset += dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].TextureInfos[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1].nbrTextures-1].read(br);
						if(BrumeLog.isDebug)
						{
							int imat = dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.nbrMaterials-1;
							int itex = dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[imat].nbrTextures-1;
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.material"+imat+".TextureList.texture"+itex+".filterMode = " + dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[imat].TextureInfos[itex].TextureFilterModeFlags);
							BrumeLog.debug("Dff.loadSections", blank + " clump.geomeryList.geometry.materialList.data.material"+imat+".TextureList.texture"+itex+".hasAlpha = " + dffObject.clumps[dffObject.nbrClumps-1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps-1].geometryList.nbrGeometries-1].materialList.materials[imat].TextureInfos[itex].hasAlpha);
						}
						
					}
					else if(parentSection == (int)DFFConsts.rwATOMIC)
					{
					    // Atomic data fills the atomic most recently opened by the atomic case.
					    offset +=
					        dffObject.clumps[dffObject.nbrClumps - 1].atomics[dffObject.clumps[dffObject.nbrClumps - 1]
					            .nbrAtomics - 1].read(br);
					    if (BrumeLog.isDebug)
					    {
					        BrumeLog.debug("Dff.loadSections", blank + " clump.atomic" +
					                                           (dffObject.clumps[dffObject.nbrClumps - 1].nbrAtomics - 1) +
					                                           ".frameNumber = " +
					                                           dffObject.clumps[dffObject.nbrClumps - 1].atomics[
					                                               dffObject.clumps[dffObject.nbrClumps - 1].nbrAtomics -
					                                               1].frameNumber);
					        BrumeLog.debug("Dff.loadSections", blank + " clump.atomic" +
					                                           (dffObject.clumps[dffObject.nbrClumps - 1].nbrAtomics - 1) +
					                                           ".geometryNumber = " +
					                                           dffObject.clumps[dffObject.nbrClumps - 1].atomics[
					                                               dffObject.clumps[dffObject.nbrClumps - 1].nbrAtomics -
					                                               1].geometryNumber);
					        BrumeLog.debug("Dff.loadSections", blank + " clump.atomic" +
					                                           (dffObject.clumps[dffObject.nbrClumps - 1].nbrAtomics - 1) +
					                                           ".unknown1 = " +
					                                           dffObject.clumps[dffObject.nbrClumps - 1].atomics[
					                                               dffObject.clumps[dffObject.nbrClumps - 1].nbrAtomics -
					                                               1].unknown1);
					        BrumeLog.debug("Dff.loadSections", blank + " clump.atomic" +
					                                           (dffObject.clumps[dffObject.nbrClumps - 1].nbrAtomics - 1) +
					                                           ".unknown2 = " +
					                                           dffObject.clumps[dffObject.nbrClumps - 1].atomics[
					                                               dffObject.clumps[dffObject.nbrClumps - 1].nbrAtomics -
					                                               1].unknown2);
					    }
					}
					else
					{
						// Data under any other parent is skipped whole, so offset stays in step
						// with the stream.
						br.ReadBytes((int) sectionHeader.sectionSize);
						offset += (int) sectionHeader.sectionSize;
					}
					break;
				case DFFConsts.rwSKIN:
				    // Skin data has one entry per vertex, so the current geometry's vertexCount,
				    // known from its data section, tells the skin reader how many entries to read.
				    // The geometry data must therefore come first.
				    int nbrVertex =
					    dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[
					        dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].vertexCount;
					offset +=
					    dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[
					        dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].skinInfo.read(
					            br, nbrVertex);
					if (BrumeLog.isKernel)
					{
                        // At kernel level, each vertex logs its four bone indices and its four
                        // weights.
                        for (int i = 0; i < nbrVertex; i++)
                        {
                            BrumeLog.kernel("Dff.loadSections",
                                            blank + " skin.vertex" + i + "BonesIndices = " + dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].skinInfo.verticesBonesIndices[i].bone1 + "," + dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].skinInfo.verticesBonesIndices[i].bone2 + "," + dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].skinInfo.verticesBonesIndices[i].bone3 + "," + dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].skinInfo.verticesBonesIndices[i].bone4);
						BrumeLog.kernel("Dff.loadSections",
						                blank + " skin.vertex" + i + "BonesWeigths = " +
                                        dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].skinInfo.verticesBonesWeights[i].bone1.ToString("0.00") + "," + dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].skinInfo.verticesBonesWeights[i].bone2.ToString("0.00") + "," + dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].skinInfo.verticesBonesWeights[i].bone3.ToString("0.00") + "," + dffObject.clumps[dffObject.nbrClumps - 1].geometryList.geometries[dffObject.clumps[dffObject.nbrClumps - 1].geometryList.nbrGeometries - 1].skinInfo.verticesBonesWeights[i].bone4.ToString("0.00"));
                        }
					}
					break;
				default :
							// Section types with no case of their own are skipped by their
							// declared size.
							br.ReadBytes((int) sectionHeader.sectionSize);
							offset += (int) sectionHeader.sectionSize;
						
					break;
			}

			// Recursion applies only to sections with a payload whose type is not a leaf already
			// consumed by the switch; a zero-size section has no children to parse.
			if(sectionHeader.sectionSize > 0 && sectionHeader.sectionType != (uint)DFFConsts.rwUNDEFINED && sectionHeader.sectionType != (uint)DFFConsts.rwDATA && sectionHeader.sectionType != (uint)DFFConsts.rwUNKNOWN1 && sectionHeader.sectionType != (uint)DFFConsts.rwUNKNOWN2 && sectionHeader.sectionType != (uint)DFFConsts.rwUNKNOWN0 && sectionHeader.sectionType != (uint)DFFConsts.rwSTRING && sectionHeader.sectionType != (uint)DFFConsts.rwBIN_MESH && sectionHeader.sectionType != (uint)DFFConsts.rwFRAME && sectionHeader.sectionType != (uint)DFFConsts.rwSKIN && sectionHeader.sectionType != (uint)DFFConsts.rwHANIM && sectionHeader.sectionType != (uint)DFFConsts.rwMORPH && sectionHeader.sectionType != (uint)DFFConsts.rwRIGHT_TO_RENDER && sectionHeader.sectionType != (uint)DFFConsts.rwMATERIAL_EFFECTS)
			{
				// Extension sections are entered only under a frame list, geometry or atomic.
				// Elsewhere their payload stays unread here, and the correction step below skips
				// it whole.
				if(sectionHeader.sectionType != (uint)DFFConsts.rwEXTENSION || (parentSection == (int)DFFConsts.rwFRAMELIST || parentSection == (int)DFFConsts.rwGEOMETRY || parentSection == (int)DFFConsts.rwATOMIC))
				{
				// The child call reads sections from the current offset up to offset plus
				// sectionSize, one level deeper, with this section's type as the parent.
				loadSections(br, offset, offset + (long) sectionHeader.sectionSize, level + 1, (long) sectionHeader.sectionType, ref dffObject);

				// The child worked on a copy of offset, so this level moves past the whole payload
				// itself, counting the children as exactly sectionSize bytes.
				offset += (int) sectionHeader.sectionSize;
				}
			}

			if(BrumeLog.isDebug)
				BrumeLog.debug("Dff.loadSections", blank + " BYTES READ = " + (offset - BeginOffset) + " SECTION SIZE = " + sectionHeader.sectionSize);

			// If fewer payload bytes were consumed than the header declared, the rest is read and
			// discarded. For sectionSize 20 with 12 bytes consumed, 8 more bytes are read and
			// offset rises by 8.
			if((offset - BeginOffset) < (int)sectionHeader.sectionSize)
			{
				if(BrumeLog.isDebug)
					BrumeLog.debug("Dff.loadSections", blank + "CORRECTING BY " + (((int)sectionHeader.sectionSize)-(offset-BeginOffset)) + " BYTES");
				br.ReadBytes((int)sectionHeader.sectionSize-(offset-BeginOffset));
				offset += ((int)sectionHeader.sectionSize-(offset-BeginOffset));
			}


		} while(offset < size &&  (size-offset) >= 12 && ((sectionHeader.sectionSize != 0 || sectionHeader.sectionType != 0 || sectionHeader.unknown != 0 || sectionHeader.versionNumber != 0)));
	}

	/// <summary>
	/// Opens dffFileName, parses the whole file as one top-level run of sections, and returns the
	/// filled DffObject.
	/// </summary>
	public static DffObject load(string dffFileName)
	{
		DffObject dffObject;
		// File.OpenRead throws if the file cannot be opened, before any parsing starts.
		FileStream fileStream = File.OpenRead(dffFileName);
		if(BrumeLog.isInfo)
			BrumeLog.info("Dff.load", "Loading file : " + dffFileName);
		BinaryReader br = new BinaryReader(fileStream);
		dffObject = new DffObject();

		// init runs before parsing, so the clump case has an object to initialise entries in.
		dffObject.init();
		try
		{
			// Top-level call: offset 0, end at the file length, level 0 and parent -1. The parent
			// -1 matches no section type, so top-level data and string sections are not tied to
			// any parent.
			loadSections(br, 0, fileStream.Length , 0, -1, ref dffObject);
		}
		catch(System.IO.EndOfStreamException)
		{
			// A truncated file ends in EndOfStreamException, which is logged; whatever was parsed
			// so far is still returned. Other exceptions propagate after the reader is closed.
			BrumeLog.error("Dff.load", "Error end of file : " + dffFileName);
		}
		finally
		{
			// Closing the BinaryReader also closes the underlying file stream, on success and on
			// failure alike.
			br.Close();
		}
		if(BrumeLog.isDebug)
			BrumeLog.debug("Dff.load", "File " + dffFileName + " loaded !");

		// Returned even after a truncated read, so callers may receive a partly filled object.
		return dffObject;
	}
  }


}
