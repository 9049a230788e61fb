using System;
using System.Threading;
using System.Collections.Generic;

namespace Utilidades
{
	/// <summary>
	/// The queue is never locked except in Comenzar(), so other members should be called from one
	/// thread only.
	/// </summary>
	public class HebradorParam
	{
		#region Propiedades
			public int Hilos 
			{
				get {
					return this.hilos.Count;
				}
			}
		#endregion
		
		#region Atributos
			private Queue<HiloParam> hilos;
		#endregion
		
		#region Metodos
			public HebradorParam()
			{
				this.hilos = new Queue<HiloParam>();
			}
			
			public HiloParam Crear(ThreadStart s, ThreadPriority prioridad, Boolean comenzar)
			{
				Thread hilo = new Thread(s);
				hilo.Priority = prioridad;
				HiloParam p = new HiloParam(hilo);
				hilos.Enqueue(p);
				if(comenzar)
				{
					Comenzar(p);
				}
				return p;
			}
			
			public HiloParam Crear(ParameterizedThreadStart s, ThreadPriority prioridad, Boolean comenzar, Object param)
			{
				Thread hilo = new Thread(s);
				hilo.Priority = prioridad;
				HiloParam p = new HiloParam(hilo, param);
				hilos.Enqueue(p);
				if(comenzar)
				{
					Comenzar(p);
				}
				return p;
			}
			
			public void Comenzar()
			{
				lock(this)
				{
					foreach(HiloParam h in hilos)
					{
						h.Iniciar();
					}
				}
			}
			
			public void Comenzar(HiloParam hilo)
			{
				hilo.Iniciar();
			}
			
			/// <summary>
			/// Empties the queue. Unstarted threads are put back and rechecked, so this loops until
			/// someone else starts them.
			/// </summary>
			public void Esperar()
			{
				while(hilos.Count > 0)
				{
					HiloParam h = hilos.Dequeue();
					if(h.Iniciado)
					{
						h.Esperar();
					}
					else
					{
						hilos.Enqueue(h);
					}
				}
			}
			
			/// <summary>
			/// Removes hilo from the queue, then joins it; queue order is rotated but otherwise
			/// kept.
			/// </summary>
			public void Esperar(HiloParam hilo)
			{
				if(hilos.Contains(hilo))
				{
					HiloParam h = hilos.Dequeue();
					while(h != hilo)
					{
						hilos.Enqueue(h);
						h = hilos.Dequeue();
					}
				}
				hilo.Esperar();
			}
			
			public void BorrarNoIniciados()
			{
				int total = hilos.Count;
				for(int i = 0; i < total; i++)
				{
					HiloParam h = hilos.Dequeue();
					if(h.Iniciado)
						hilos.Enqueue(h);
				}
			}
			
			/// <summary>
			/// Makes one pass around the queue and drops threads in states other than those listed.
			/// Combined states such as Background plus WaitSleepJoin match no case and are also
			/// dropped.
			/// </summary>
			public void Actualizar()
			{
				if(hilos.Count>0)
				{
					int total = hilos.Count;
					while(total-- > 0)
					{
						HiloParam m = hilos.Dequeue();
						switch(m.Hilo.ThreadState)
						{
							case(ThreadState.Running):
							case(ThreadState.Background):
							case(ThreadState.Unstarted):
							case(ThreadState.WaitSleepJoin):
								hilos.Enqueue(m);
								break;
						}
					}
				}
			}
		#endregion
	}
}
