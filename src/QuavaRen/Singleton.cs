/*
 * A generic singleton for plain classes. Instance stays null until CreateSingleton builds one with
 * Activator, whose true argument allows non-public constructors, and later calls keep the first
 * instance.
 */
using System;
namespace QuavaRen{
	public class Singleton<TMyClass> where TMyClass : class {
		private static TMyClass s_instance;
		protected Singleton(){}
		public static TMyClass Instance {
			get {
				return s_instance;
			}
			private set {
				s_instance = value;
			}
		}
		public static bool HasInstance {
			get {
				return (Instance != null);
			}
		}
		// 必要であればインスタンスを生成する.
		public static void CreateSingleton(){
			if(s_instance == null){
				s_instance = Activator.CreateInstance(typeof(TMyClass), true) as TMyClass;
			}
		}
	}
}
