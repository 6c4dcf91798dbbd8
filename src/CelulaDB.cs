using System;
using System.Collections.Generic;
using Koi.Models.Entidades;

namespace Koi
{
	/// <summary>
	/// Classe auxiliar que armazena a localizacao GPS da celula
	/// </summary>
	public class Localizacao
	{
		/// <summary>
		/// Gets or sets the lat da celula <c>string.</c>
		/// </summary>
		public string lat{ get; set; }
		/// <summary>
		/// Gets or sets the longi <c>string.</c>
		/// </summary>
		public string longi{ get; set; }
	}

	/// <summary>
	/// Classe auxiliar para conter os membros da celula
	/// </summary>
	public class MembroCell{
		public string _id{ get; set; }
		public string nm_Membro { get; set; }
	}

	/// <summary>
	/// Classe modelo para determina uma tarefa
	/// </summary>
	public class Tarefa{
		
		/// <summary>
		/// Description da tarefa
		/// </summary>
		public string ds_Tarefa{ get; set; }
		/// <summary>
		/// status da Tarefa
		/// </summary>
		public string sts_Tarefa{ get; set; }
	}
	/// <summary>
	/// Classe usada para guardar avisos
	/// </summary>
	public class Avisos{
		/// <summary>
		/// descricao do aviso
		/// </summary>
		public string ds_Aviso{ get; set; }
		/// <summary>
		/// data de criacao do aviso
		/// </summary>
		public string dt_Cad{ get; set; }
	}

	public class CelulaDB{
		/// <summary>
		/// Id da celula na base de dados <c>string.</c>
		/// </summary>
		public string _id{ get; set;}
		/// <summary>
		/// Gets or sets the _id_ congregacao.
		/// </summary>
		/// <value>The _id_ congregacao.</value>
		public string _id_Congregacao{ get; set; }
		/// <summary>
		/// Gets or sets the nm_ congregacao.
		/// </summary>
		/// <value>The nm_ congregacao.</value>
		public string nm_Congregacao{ get; set; }
		/// <summary>
		/// Gets or sets the _id_ rede.
		/// </summary>
		/// <value>The _id_ rede.</value>
		public string _id_Rede{ get; set; }
		/// <summary>
		/// Gets or sets the nm_ rede.
		/// </summary>
		/// <value>The nm_ rede.</value>
		public string nm_Rede{ get; set; }
		/// <summary>
		/// Gets or sets the _id_ regiao.
		/// </summary>
		/// <value>The _id region.</value>
		public string _id_Regiao{ get; set; }
		/// <summary>
		/// Gets or sets the nm_ regiao.
		/// </summary>
		/// <value>The nm_ regiao.</value>
		public string nm_Regiao{ get; set; }
		/// <summary>
		/// Gets or sets the _id_ distrito.
		/// </summary>
		/// <value>The _id_ distrito.</value>
		public string _id_Distrito{ get; set; }
		/// <summary>
		/// Gets or sets the nm_ distrito.
		/// </summary>
		/// <value>The nm_ distrito.</value>
		public string nm_Distrito{ get; set; }
		/// <summary>
		/// Gets or sets the _id_ area.
		/// </summary>
		/// <value>The _id_ area.</value>
		public string _id_Area{ get; set; }
		/// <summary>
		/// Gets or sets the nm_ area.
		/// </summary>
		/// <value>The nm_ area.</value>
		public string nm_Area{ get; set; }
		/// <summary>
		/// Gets or sets the _id_ setor.
		/// </summary>
		/// <value>The _id_ setor.</value>
		public string _id_Setor{ get; set; }
		/// <summary>
		/// Gets or sets the nm_ setor.
		/// </summary>
		/// <value>The nm_ setor.</value>
		public string nm_Setor{ get; set; }
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string name{ get; set; }
		/// <summary>
		/// Gets or sets the _id de lider.
		/// </summary>
		/// <value>The _id_ lider.</value>
		public string _id_Lider{ get; set; }
		/// <summary>
		/// Gets or sets the nm_ lider.
		/// </summary>
		/// <value>The nm_ lider.</value>
		public string nm_Lider{ get; set; }
		/// <summary>
		/// Gets or sets the _id_ anfitriao.
		/// </summary>
		/// <value>The _id_ anfitriao.</value>
		public string _id_Anfitriao{ get; set; }
		/// <summary>
		/// Gets or sets the nm_ anfitriao.
		/// </summary>
		/// <value>The nm_ anfitriao.</value>
		public string nm_Anfitriao{ get; set; }
		/// <summary>
		/// Gets or sets the _id_ colider.
		/// </summary>
		/// <value>The _id_ colider.</value>
		public string _id_Colider{ get; set; }
		/// <summary>
		/// Gets or sets the nm_ colider.
		/// </summary>
		/// <value>The nm_ colider.</value>
		public string nm_Colider{ get; set; }
		/// <summary>
		/// Gets or sets the _id_ supervisor.
		/// </summary>
		/// <value>The _id_ supervisor.</value>
		public string _id_supervisor{ get; set; }
		/// <summary>
		/// Gets or sets the nm_ supervisor.
		/// </summary>
		/// <value>The nm_ supervisor.</value>
		public string nm_Supervisor{ get; set; }
		/// <summary>
		/// Gets or sets the tipo da Celula.
		/// </summary>
		/// <value>The celula tipo.</value>
		public int celula_Tipo{ get; set; }
		/// <summary>
		/// Gets or sets the localizacao.
		/// </summary>
		/// <value>The localizacao.</value>
		public Localizacao localizacao{ get; set; }
		/// <summary>
		/// Gets or sets the informacoes.
		/// </summary>
		/// <value>The informacoes.</value>
		public string informacoes{ get; set; }
		/// <summary>
		/// Gets or sets the endereco.
		/// </summary>
		/// <value>The endereco.</value>
		public string endereco{ get; set; }
		/// <summary>
		/// Gets or sets the bairro.
		/// </summary>
		/// <value>The bairro.</value>
		public string bairro{ get; set; }
		/// <summary>
		/// Gets or sets the numero.
		/// </summary>
		/// <value>The numero.</value>
		public int numero{ get; set; }
		/// <summary>
		/// Gets or sets the dia.
		/// </summary>
		/// <value>The dia.</value>
		public int dia{ get; set; }
		/// <summary>
		/// Gets or sets the horario.
		/// </summary>
		/// <value>The horario.</value>
		public DateTime horario{ get; set; }
		/// <summary>
		/// Gets or sets the uf.
		/// </summary>
		/// <value>The uf.</value>
		public int uf{ get; set; }
		/// <summary>
		/// Gets or sets the cidade.
		/// </summary>
		/// <value>The cidade.</value>
		public int cidade{ get; set; }
		/// <summary>
		/// Gets or sets the cep.
		/// </summary>
		/// <value>The cep.</value>
		public string cep{ get; set; }
		/// <summary>
		/// Gets or sets the complemento.
		/// </summary>
		/// <value>The complemento.</value>
		public string complemento{ get; set; }
		/// <summary>
		/// Gets or sets the uri img capa.
		/// </summary>
		/// <value>The uri img capa.</value>
		public string uri_img_capa{ get; set; }
		/// <summary>
		/// Gets or sets the uri img logo.
		/// </summary>
		/// <value>The uri img logo.</value>
		public string uri_img_logo{ get; set; }
		/// <summary>
		/// Gets or sets the membros.
		/// </summary>
		/// <value>The membros.</value>
		public List<MembroCell> membros{get; set;}
		/// <summary>
		/// Gets or sets the tarefas.
		/// </summary>
		/// <value>The tarefas.</value>
		public List<Tarefa>tarefas{ get; set;}

		public DateTime dt_Cad{ get; set; }
		/// <summary>
		/// Mensagens da celula
		/// </summary>
		/// <value>The messagens.</value>
		public List<Message> messagens{ get; set; }
	}
}
