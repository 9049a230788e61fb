/*
 * Pairs a thread with its start argument and guards start and join by the Unstarted flag, so both
 * can be repeated without a thread state error.
 */
using System;
using System.Threading;

namespace Utilidades
{
	/*
	 * Clase que identifica un hilo con parámetro
	 */
	public class HiloParam
	{
		#region Propiedades
			public int Id 
			{
				get {
					if(Hilo==null)
						return -1;
					return this.Hilo.ManagedThreadId;
				}
			}
			
			/// <summary>
			/// True once the thread has been started, including threads that have already
			/// finished.
			/// </summary>
			public bool Iniciado
			{
				get {
					return (Hilo.ThreadState & ThreadState.Unstarted) == 0;
				}
			}
		#endregion

		#region Atributos
			private Thread hilo;
			private Object param;
		#endregion
		
		#region Metodos
			public Thread Hilo {
				get {return this.hilo;}
			}
			
			public HiloParam(Thread hilo)
			{
				this.hilo = hilo;
				this.param = null;
			}
			
			public HiloParam(Thread hilo, Object param)
			{
				this.hilo = hilo;
				this.param = param;
			}
			
			public void Iniciar()
			{
				// Start on an already started thread throws, so repeated calls do nothing.
				if(!Iniciado)
				{
					if(param!=null)
					{
						hilo.Start(this.param);
					}
					else
					{
						hilo.Start();
					}
				}
			}
			
			public void Esperar()
			{
				// Join on an unstarted thread throws; a finished thread returns from Join at once.
				if(Iniciado)
				{
					hilo.Join();
				}
			}
			
			public bool Comparar(HiloParam otro)
			{
				// Equal when both wrap the same Thread, whatever their parameters.
				return this.Hilo == otro.Hilo;
			}
		#endregion
	}
}
