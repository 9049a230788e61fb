/*
 * Queues HiloParam wrappers, each holding a thread and the argument it starts with, so threads can
 * be created now and started later with their parameter. Start and wait calls go through the
 * wrapper, whose start ignores threads already started and whose wait ignores unstarted ones, and
 * the one-pass methods requeue kept entries in their original order.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace Utilidades
{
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
				// A null param makes the wrapper call Start() without an argument; the delegate
				// then receives null anyway.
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
				// Locks on this instance while starting every queued thread; started ones are
				// skipped, so calling twice starts nothing new.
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
			/// Waits for and removes the started threads in one pass; unstarted threads are put back.
			/// </summary>
			public void Esperar()
			{
				int total = hilos.Count;
				while(total-- > 0)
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
			
			public void Esperar(HiloParam hilo)
			{
				if(hilos.Contains(hilo))
				{
					HiloParam h = hilos.Dequeue();
					// Compares by reference; the target is removed and entries ahead of it move to
					// the tail.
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
					// Started entries, finished ones included, are kept; unstarted ones are
					// dropped without running.
					if(h.Iniciado)
						hilos.Enqueue(h);
				}
			}
			
			/// <summary>
			/// Makes one pass around the queue and drops threads in states other than those listed,
			/// whether or not they run in the background.
			/// </summary>
			public void Actualizar()
			{
				if(hilos.Count>0)
				{
					int total = hilos.Count;
					while(total-- > 0)
					{
						HiloParam m = hilos.Dequeue();
						switch(m.Hilo.ThreadState & ~ThreadState.Background)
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
