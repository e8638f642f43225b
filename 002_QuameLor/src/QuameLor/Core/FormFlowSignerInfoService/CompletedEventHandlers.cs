namespace QuameLor.Core.FormFlowSignerInfoService {
	[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void GetInfoCompletedEventHandler(object sender, GetInfoCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void GetTokenCompletedEventHandler(object sender, GetTokenCompletedEventArgs e);
}
