/*
 * Creates threads with a chosen priority, queues them, and can start, join or prune them. Esperar
 * and Actualizar make one pass of exactly Count dequeues, putting kept threads back at the tail so
 * their order is unchanged.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace Utilidades
{
	public class Hebrador
	{
		#region Propiedades
			public Int32 Hilos
			{
				// Includes finished threads until a pass removes them.
				get { return hilos.Count; }
			}
		#endregion

		#region Atributos
			private Queue<Thread> hilos;
		#endregion
		
		#region Metodos
			public Hebrador()
			{
				this.hilos = new Queue<Thread>();
			}
			
			public Thread Crear(ThreadStart s)
			{
				return Crear(s, ThreadPriority.Normal, true);
			}
			
			public Thread Crear(ThreadStart s, ThreadPriority prioridad, Boolean comenzar)
			{
				Thread hilo = new Thread(s);
				hilo.Priority = prioridad;
				hilos.Enqueue(hilo);
				if(comenzar)
				{
					Comenzar(hilo);
				}
				return hilo;
			}
			
			public Thread Crear(ParameterizedThreadStart s, ThreadPriority prioridad, Boolean comenzar, Object param)
			{
				Thread hilo = new Thread(s);
				hilo.Priority = prioridad;
				hilos.Enqueue(hilo);
				if(comenzar)
				{
					Comenzar(hilo, param);
				}
				return hilo;
			}
			
			public void Comenzar(Thread hilo)
			{
				hilo.Start();
			}
			
			public void Comenzar(Thread hilo, Object param)
			{
				hilo.Start(param);
			}
			
			/// <summary>
			/// Joins and removes the started threads in queue order; unstarted threads are put back.
			/// </summary>
			public void Esperar()
			{
				int total = hilos.Count;
				while(total-- > 0)
				{
					Thread h = hilos.Dequeue();
					// Join on an unstarted thread throws, so those are requeued instead of joined.
					if((h.ThreadState & ThreadState.Unstarted) == 0)
						h.Join();
					else
						hilos.Enqueue(h);
				}
			}
			
			public void Esperar(Thread hilo)
			{
				if(hilos.Contains(hilo))
				{
					Thread h = hilos.Dequeue();
					// Rotates until the target comes out, removing it and moving threads ahead of
					// it to the tail; an unqueued thread is just joined.
					while(h != hilo)
					{
						hilos.Enqueue(h);
						h = hilos.Dequeue();
					}
				}
				hilo.Join();
			}
			
			public void Limpiar()
			{
				hilos.Clear();
			}
			
			/// <summary>
			/// Same single pass as in HebradorParam: only threads in the listed states are kept.
			/// </summary>
			public void Actualizar()
			{
				if(hilos.Count>0)
				{
					int total = hilos.Count;
					while(total-- > 0)
					{
						Thread m = hilos.Dequeue();
						// Masking out Background lets a background thread count by its own state,
						// e.g. Background|Running (4) masks to Running (0) and is kept, while
						// Stopped is dropped.
						switch(m.ThreadState & ~ThreadState.Background)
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
