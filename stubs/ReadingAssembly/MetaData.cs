// Stand-in for the ReadingAssembly interop library (COM wrappers of the runtime's unmanaged metadata reader), written
// from AppEnumerator's calls: the dispenser opens a DLL's metadata without loading the assembly, here read with
// System.Reflection.Metadata, and the import lists its type definitions, their names and custom attribute blobs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Runtime.InteropServices;

namespace ReadingAssembly
{
	public interface MetaDataDispenserEx
	{
		/// <summary>
		/// Opens the file's metadata; the object returned is an IMetaDataImport whatever riid asks for.
		/// </summary>
		void OpenScope(string szScope, uint dwOpenFlags, ref Guid riid, out object ppIUnk);
	}

	public class CorMetaDataDispenserExClass : MetaDataDispenserEx
	{
		public void OpenScope(string szScope, uint dwOpenFlags, ref Guid riid, out object ppIUnk)
		{
			ppIUnk = new MetaDataImport(new PEReader(new MemoryStream(File.ReadAllBytes(szScope))).GetMetadataReader());
		}
	}

	public interface IMetaDataImport
	{
		void CloseEnum(IntPtr hEnum);
		void EnumTypeDefs(ref IntPtr phEnum, uint[] rTypeDefs, uint cMax, out uint pcTypeDefs);
		void GetTypeDefProps(uint td, char[] szTypeDef, uint cchTypeDef, out uint pchTypeDef, out uint pdwTypeDefFlags, out uint ptkExtends);
		void GetCustomAttributeByName(uint tkObj, string szName, out IntPtr ppData, out uint pcbData);
	}

	internal class MetaDataImport : IMetaDataImport
	{
		private readonly MetadataReader reader;
		private readonly List<IntPtr> blobs = new List<IntPtr>();

		internal MetaDataImport(MetadataReader reader)
		{
			this.reader = reader;
		}

		/// <summary>
		/// Frees the attribute blobs handed out since the scope was opened.
		/// </summary>
		public void CloseEnum(IntPtr hEnum)
		{
			foreach (IntPtr blob in blobs)
				Marshal.FreeHGlobal(blob);
			blobs.Clear();
		}

		/// <summary>
		/// Hands out the type definition tokens after &lt;Module&gt; (row 1), at most cMax a call; the enum handle holds
		/// the next row, and 0 tokens means the end.
		/// </summary>
		public void EnumTypeDefs(ref IntPtr phEnum, uint[] rTypeDefs, uint cMax, out uint pcTypeDefs)
		{
			int row = phEnum == IntPtr.Zero ? 2 : (int)phEnum;
			for (pcTypeDefs = 0; pcTypeDefs < cMax && row <= reader.TypeDefinitions.Count; row++)
				rTypeDefs[pcTypeDefs++] = (uint)MetadataTokens.GetToken(MetadataTokens.TypeDefinitionHandle(row));
			phEnum = (IntPtr)row;
		}

		/// <summary>
		/// The full name goes into szTypeDef, NUL-terminated; the count leaves the NUL out, so the name can be taken
		/// as it is.
		/// </summary>
		public void GetTypeDefProps(uint td, char[] szTypeDef, uint cchTypeDef, out uint pchTypeDef, out uint pdwTypeDefFlags, out uint ptkExtends)
		{
			TypeDefinition type = reader.GetTypeDefinition((TypeDefinitionHandle)MetadataTokens.EntityHandle((int)td));
			string name = FullName(type.Namespace, type.Name);
			pchTypeDef = (uint)Math.Min(name.Length, cchTypeDef - 1);
			name.CopyTo(0, szTypeDef, 0, (int)pchTypeDef);
			szTypeDef[pchTypeDef] = '\0';
			pdwTypeDefFlags = (uint)type.Attributes;
			ptkExtends = type.BaseType.IsNil ? 0 : (uint)MetadataTokens.GetToken(type.BaseType);
		}

		/// <summary>
		/// Finds the attribute of the type named szName on tkObj; ppData points to a copy of its value blob that stays
		/// valid until CloseEnum. pcbData is 0 when there is none.
		/// </summary>
		public void GetCustomAttributeByName(uint tkObj, string szName, out IntPtr ppData, out uint pcbData)
		{
			ppData = IntPtr.Zero;
			pcbData = 0;
			foreach (CustomAttributeHandle handle in reader.GetCustomAttributes(MetadataTokens.EntityHandle((int)tkObj)))
			{
				CustomAttribute attribute = reader.GetCustomAttribute(handle);
				if (AttributeName(attribute.Constructor) != szName)
					continue;
				byte[] blob = reader.GetBlobBytes(attribute.Value);
				ppData = Marshal.AllocHGlobal(blob.Length);
				Marshal.Copy(blob, 0, ppData, blob.Length);
				blobs.Add(ppData);
				pcbData = (uint)blob.Length;
				return;
			}
		}

		private string AttributeName(EntityHandle constructor)
		{
			EntityHandle type = constructor.Kind == HandleKind.MemberReference
				? reader.GetMemberReference((MemberReferenceHandle)constructor).Parent
				: (EntityHandle)reader.GetMethodDefinition((MethodDefinitionHandle)constructor).GetDeclaringType();
			if (type.Kind == HandleKind.TypeReference)
			{
				TypeReference reference = reader.GetTypeReference((TypeReferenceHandle)type);
				return FullName(reference.Namespace, reference.Name);
			}
			if (type.Kind != HandleKind.TypeDefinition)
				return null;
			TypeDefinition definition = reader.GetTypeDefinition((TypeDefinitionHandle)type);
			return FullName(definition.Namespace, definition.Name);
		}

		private string FullName(StringHandle space, StringHandle name)
		{
			return space.IsNil ? reader.GetString(name) : reader.GetString(space) + "." + reader.GetString(name);
		}
	}
}
