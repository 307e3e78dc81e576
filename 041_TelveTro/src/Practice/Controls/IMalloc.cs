namespace TelveTro.Practice.Controls
{
    using System;
	using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using COMTypes=System.Runtime.InteropServices.ComTypes;

    #region MAN_IMalloc
    /// <summary>
		/// This interface manages memory allocation and freeing and should be implemented by
		/// any component that allocates memory that will be freed by another component.
		/// </summary>
		[ComImportAttribute()]
		[GuidAttribute("00000002-0000-0000-C000-000000000046")]
		[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface IMalloc 
		{
		 
			/// <summary>
			/// Allocates a block of memory.
			/// </summary>
			/// <param name="cb">The size, in bytes, of the allocation being requested.</param>
			/// <returns>
			/// <b>Alloc</b> Returns a pointer to the allocated memory block, or <see langword="null"/> if 
			/// the allocation failed or if the size requested is zero. <br/>
			/// </returns>
			[PreserveSig()]
			IntPtr Alloc( 
				[In] uint cb);
 
			/// <summary>
			/// Changes the size of a previously allocated block.  
			/// </summary>
			/// <param name="pv">A pointer to the memory block to be reallocated. This is the address returned by 
			/// a previous IMalloc::Alloc or IMalloc::Realloc call.</param>
			/// <param name="cb">The size of the memory block to be reallocated, in bytes. If pv is NULL, the <b>Realloc</b> 
			/// method behaves like IMalloc::Alloc and allocates a memory block of size cb. 
			/// If cb is zero and pv is non-NULL, the original memory block is freed and a <see langword="null"/> is returned.</param>
			/// <returns>
			/// <b>Realloc</b> If successful, <b>Realloc</b> returns a pointer to the newly reallocated memory block. 
			/// If unsuccessful, the return value is NULL.<br/>
			/// </returns>
			[PreserveSig()]
			IntPtr Realloc( 
				[In]IntPtr pv, 
				[In]uint cb);
 
			/// <summary>
			/// Frees a previously allocated block of memory.  
			/// </summary>
			/// <param name="pv">A pointer to the memory block to be freed. This parameter can be <see langword="null"/>, 
			/// in which case the IMalloc::<b>Free</b> method returns immediately without doing anything.</param>
			/// <returns>None.</returns>
			[PreserveSig()]
			void Free( 
				[In]IntPtr pv);
			/// <summary>
			/// Gets the size of a memory block allocated previously.
			/// </summary>
			/// <param name="pv">A pointer to the memory block that the method returns the size of. 
			/// This is the address returned by a previous IMalloc::Alloc or IMalloc::Realloc call.</param>
			/// <returns>Returns the size of the memory block in bytes.</returns>
			[PreserveSig()]
			uint GetSize( 
				[In]IntPtr pv);
 
			/// <summary>
			/// Determines whether this allocator was used to allocate the specified block of memory.  
			/// </summary>
			/// <param name="pv">A pointer to the memory block that the method checks. This is the address 
			/// returned by a previous IMalloc::Alloc or IMalloc::Realloc call.</param>
			/// <returns>
			/// Returns one of the following. <br/><table>
			/// <tr><td>
			/// <b>1</b></td><td>This allocator allocated the memory.</td></tr><tr><td>
			/// <b>0</b></td><td>This allocator cannot account for the memory.</td></tr><tr><td>
			/// <b>-1</b></td><td>Standard memory (for example, Win32 HGLOBALs) for which other allocators are known to exist.</td></tr></table>
			/// </returns>
			[PreserveSig()]
			short DidAlloc( 
				[In]IntPtr pv);
 
 
			/// <summary>
			/// Minimizes the heap as much as possible by releasing unused memory to the operating system.  
			/// </summary>
			[PreserveSig()]
			void HeapMinimize();
		}

    #endregion
}
