namespace QuameLor {
	/// <summary>
	/// Records where the visual signature image came from. Every value is explicit, so existing
	/// numbers stay fixed.
	/// </summary>
	public enum VisualSignatureImageOrigin {
		SETTINGS = 0,
		VISUAL_SIGNATURE_PARAMS = 1,
		SIGNING_PROFILE = 2,
		WEBAPI = 3,
		DEFAULT = 4,
		// Tested for by the batch signing (BatchSignForm) and no copy has it.
		Unknown = 5,
	}
}
