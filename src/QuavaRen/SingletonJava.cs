/**
 * Javaでよく用いられているソースまんま。
 * 必要であればインスタンスを生成する
 */
namespace QuavaRen{
	/// <summary>
	/// Hides the base Instance with a getter that creates the instance on first read, so reads
	/// through this class build it on first use.
	/// </summary>
	public class SingletonJava<TMyClass> : Singleton<TMyClass> where TMyClass : class {
		protected SingletonJava(){}
		// インスタンス返却.
		public new static TMyClass Instance {
			get {
				if(Singleton<TMyClass>.Instance == null){
					Singleton<TMyClass>.CreateSingleton();
				}
				return Singleton<TMyClass>.Instance;
			}
		}
	}
}
