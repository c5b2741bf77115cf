-- Stand-in for the store chain's ERP database (it belongs to another program).
-- Only the schemas, tables and columns that the Sync's SQL reads or writes
-- (002_Sync/src/Sync/Master/Infra/Data/Repositories) are created here, in plain DDL;
-- the real ERP holds many more. The Sync's own schema (c360) is created by
-- 002_Sync/Scripts/queryCreate.sql, not here.
-- Load: createdb erp && psql -d erp -f stubs/erp/schema.sql

CREATE SCHEMA IF NOT EXISTS pdv;
CREATE SCHEMA IF NOT EXISTS atacarejo;

-- Reference tables
CREATE TABLE public.fornecedor (
    id integer PRIMARY KEY,
    razaosocial varchar(60) NOT NULL,
    nomefantasia varchar(60),
    cnpj bigint,
    inscricaoestadual varchar(20),
    endereco varchar(60),
    numero varchar(10),
    complemento varchar(30),
    bairro varchar(30),
    cep integer,
    id_municipio integer,
    id_estado integer,
    id_pais integer,
    telefone varchar(20),
    datacadastro date,
    observacao varchar(500),
    id_situacaocadastro integer NOT NULL DEFAULT 1
);
CREATE TABLE public.loja (
    id integer PRIMARY KEY,
    descricao varchar(60) NOT NULL,
    id_fornecedor integer REFERENCES public.fornecedor(id),
    id_situacaocadastro integer NOT NULL DEFAULT 1
);
CREATE TABLE public.empresa (id integer PRIMARY KEY, razaosocial varchar(60));
CREATE TABLE public.clienteeventual (id integer PRIMARY KEY, nome varchar(60));
CREATE TABLE public.tiporeceita (id integer PRIMARY KEY, descricao varchar(60));
CREATE TABLE public.usuario (id integer PRIMARY KEY, nome varchar(60));
CREATE TABLE public.formulario (id integer PRIMARY KEY, descricao varchar(60));
CREATE TABLE public.tipotransacao (id integer PRIMARY KEY, descricao varchar(60));
CREATE TABLE public.logtransacao (
    id serial PRIMARY KEY,
    id_loja integer,
    referencia bigint,
    id_referencia bigint,
    id_formulario integer,
    id_tipotransacao integer,
    id_usuario integer,
    datahora timestamp,
    observacao varchar(500)
);
CREATE TABLE public.versao (id integer PRIMARY KEY, versao varchar(20), id_programa integer);

-- Products
CREATE TABLE public.mercadologico (
    id integer PRIMARY KEY,
    descricao varchar(60),
    nivel integer,
    mercadologico1 integer, mercadologico2 integer, mercadologico3 integer,
    mercadologico4 integer, mercadologico5 integer
);
CREATE TABLE public.tipoembalagem (id integer PRIMARY KEY, descricao varchar(30));
CREATE TABLE public.familiaproduto (id integer PRIMARY KEY, descricao varchar(60), id_situacaocadastro integer DEFAULT 1);
CREATE TABLE public.produto (
    id integer PRIMARY KEY,
    descricaocompleta varchar(60),
    id_fornecedorfabricante integer,
    id_tipoembalagem integer,
    id_familiaproduto integer,
    qtdembalagem integer,
    mercadologico1 integer, mercadologico2 integer, mercadologico3 integer,
    mercadologico4 integer, mercadologico5 integer
);
CREATE TABLE public.produtocomplemento (id_loja integer, id_produto integer, custocomimposto numeric(13,4), PRIMARY KEY (id_loja, id_produto));
CREATE TABLE public.aliquota (id integer PRIMARY KEY, descricao varchar(30), situacaotributaria integer);
CREATE TABLE public.produtoaliquota (id_produto integer, id_estado integer, id_aliquotaconsumidor integer);
CREATE TABLE public.comprador (id integer PRIMARY KEY, nome varchar(60));

-- Sales (one row per product and day in public.venda)
CREATE TABLE public.venda (
    id serial PRIMARY KEY,
    id_loja integer,
    id_produto integer,
    id_comprador integer,
    data date,
    quantidade numeric(12,3),
    valortotal numeric(13,2),
    precovenda numeric(13,2),
    custocomimposto numeric(13,4),
    custosemimposto numeric(13,4),
    icmsdebito numeric(13,2),
    piscofins numeric(13,2),
    operacional numeric(13,2),
    oferta boolean DEFAULT false
);
CREATE TABLE public.oferta (id serial PRIMARY KEY, id_loja integer, id_produto integer, datainicio date, datatermino date, preconormal numeric(13,2), precooferta numeric(13,2));
CREATE TABLE public.verbasellout (id integer PRIMARY KEY, datainicio date, datatermino date);
CREATE TABLE public.verbaselloutitem (id_verbasellout integer, id_produto integer, valor numeric(13,4));
CREATE TABLE public.verbaselloutloja (id_verbasellout integer, id_loja integer);

CREATE TABLE pdv.finalizadora (id integer PRIMARY KEY, descricao varchar(40));
CREATE TABLE pdv.venda (
    id integer PRIMARY KEY,
    id_loja integer,
    data timestamp, -- a day at midnight; timestamp because the Sync reads it as (DateTime)reader["data"]
    cancelado boolean DEFAULT false,
    horatermino time
);
CREATE TABLE pdv.vendaitem (
    id serial PRIMARY KEY,
    id_venda integer,
    id_produto integer,
    data date,
    quantidade numeric(12,3),
    valortotal numeric(13,2),
    valordesconto numeric(13,2) DEFAULT 0,
    valordescontocupom numeric(13,2) DEFAULT 0,
    valoracrescimo numeric(13,2) DEFAULT 0,
    valoracrescimocupom numeric(13,2) DEFAULT 0,
    valorcancelado numeric(13,2) DEFAULT 0,
    cancelado boolean DEFAULT false,
    oferta boolean DEFAULT false,
    custocomimposto numeric(13,4)
);
CREATE TABLE pdv.vendafinalizadora (id serial PRIMARY KEY, id_venda integer, id_finalizadora integer, valor numeric(13,2), troco numeric(13,2) DEFAULT 0);
CREATE TABLE pdv.consistencia (id serial PRIMARY KEY, id_loja integer, data date);

CREATE TABLE atacarejo.venda (id integer PRIMARY KEY, id_loja integer, id_notasaida integer, id_situacaovenda integer, datahoraemissao timestamp);
CREATE TABLE atacarejo.vendaitem (id serial PRIMARY KEY, id_venda integer, id_produto integer, quantidade numeric(12,3), valortotal numeric(13,2), valordesconto numeric(13,2) DEFAULT 0, custocomimposto numeric(13,4), custosemimposto numeric(13,4));

-- Stock
CREATE TABLE public.estoque (id_loja integer, id_produto integer, data date, estoque numeric(12,3), custocomimposto numeric(13,4), quantidadevendamedia numeric(12,3), troca numeric(12,3), cestabasica numeric(12,3));
CREATE TABLE public.transferenciainterna (id serial PRIMARY KEY, id_loja integer, id_produto integer, data date, quantidade numeric(12,3), custocomimposto numeric(13,4), mercadologico1 integer);
CREATE TABLE public.tipomotivoperda (id integer PRIMARY KEY, descricao varchar(40));
CREATE TABLE public.tipomotivoquebra (id integer PRIMARY KEY, descricao varchar(40));
CREATE TABLE public.tipoconsumo (id integer PRIMARY KEY, descricao varchar(40));
CREATE TABLE public.perda (id serial PRIMARY KEY, id_loja integer, id_produto integer, data date, quantidade numeric(12,3), custocomimposto numeric(13,4), id_tipomotivoperda integer);
CREATE TABLE public.quebra (id serial PRIMARY KEY, id_loja integer, id_produto integer, data date, quantidade numeric(12,3), custocomimposto numeric(13,4), id_tipomotivoquebra integer);
CREATE TABLE public.consumo (id serial PRIMARY KEY, id_loja integer, id_produto integer, data date, quantidade numeric(12,3), custocomimposto numeric(13,4), id_tipoconsumo integer);
CREATE TABLE public.transformado (id serial PRIMARY KEY, id_loja integer, id_produto integer, data date, quantidade numeric(12,3), custocomimposto numeric(13,4), id_situacaotransformado integer);
CREATE TABLE public.transformadoitem (id serial PRIMARY KEY, id_transformado integer, id_produto integer, quantidade numeric(12,3), custocomimposto numeric(13,4));

-- Invoices and purchasing
CREATE TABLE public.tipoentrada (id integer PRIMARY KEY, descricao varchar(60), tipo char(1), id_situacaocadastro integer DEFAULT 1, contabilizapelrifen boolean DEFAULT false);
CREATE TABLE public.tiposaida (id integer PRIMARY KEY, descricao varchar(60), tipo char(1), id_situacaocadastro integer DEFAULT 1, adicionavenda boolean DEFAULT false, gerareceber boolean DEFAULT false);
CREATE TABLE public.entradasaidatipoentrada (id serial PRIMARY KEY, id_tipoentrada integer);
CREATE TABLE public.entradasaidatiposaida (id serial PRIMARY KEY, id_tiposaida integer);
CREATE TABLE public.entradasaidatipodevolucaovenda (id serial PRIMARY KEY, id_tiposaida integer);
CREATE TABLE public.cfop (cfop varchar(5) PRIMARY KEY, descricao varchar(60), bonificado boolean DEFAULT false);
CREATE TABLE public.notaentrada (id integer PRIMARY KEY, id_loja integer, id_fornecedor integer, id_tipoentrada integer, id_situacaonotaentrada integer, numeronota integer, dataemissao date, dataentrada date, valortotal numeric(13,2));
CREATE TABLE public.notaentradaitem (id serial PRIMARY KEY, id_notaentrada integer, id_produto integer, id_tipoentrada integer, cfop varchar(5), quantidade numeric(12,3), qtdembalagem integer, valor numeric(13,4), valortotal numeric(13,2), valortotalfinal numeric(13,2), custocomimposto numeric(13,4), custocomimpostoanterior numeric(13,4));
CREATE TABLE public.notasaida (id integer PRIMARY KEY, id_loja integer, id_tiposaida integer, id_fornecedordestinatario integer, id_situacaonotasaida integer, id_situacaonfe integer, numeronota integer, datasaida date, valortotal numeric(13,2));
CREATE TABLE public.notasaidaitem (id serial PRIMARY KEY, id_notasaida integer, id_produto integer, id_tiposaida integer, quantidade numeric(12,3), qtdembalagem integer, valortotal numeric(13,2), valordesconto numeric(13,2) DEFAULT 0, valoripi numeric(13,2) DEFAULT 0, valoricmssubstituicao numeric(13,2) DEFAULT 0, valorfcpst numeric(13,2) DEFAULT 0);
CREATE TABLE public.pedido (id integer PRIMARY KEY, id_loja integer, id_fornecedor integer, id_situacaopedido integer, id_tipoatendidopedido integer, datacompra date, dataentrega date, valortotal numeric(13,2));
CREATE TABLE public.pedidoitem (id serial PRIMARY KEY, id_pedido integer, id_produto integer, id_tipopedido integer, valortotal numeric(13,2));
CREATE TABLE public.notaentradapedido (id serial PRIMARY KEY, id_notaentrada integer, id_pedido integer);
CREATE TABLE public.pedidolimitesemanamercadologico (id serial PRIMARY KEY, descricao varchar(60), datainicio date, datatermino date, id_tipoorcamentocompra integer);
CREATE TABLE public.pedidolimitesemanamercadologicoitem (id serial PRIMARY KEY, id_pedidolimitesemanamercadologico integer, id_loja integer, nivel integer, valor numeric(13,2), mercadologico1 integer, mercadologico2 integer, mercadologico3 integer, mercadologico4 integer, mercadologico5 integer);
CREATE TABLE public.vendasinteticaprevisao (id serial PRIMARY KEY, id_loja integer, mercadologico1 integer, data date, operacional numeric(13,2));
CREATE TABLE public.vendasinteticaprevisaodia (id serial PRIMARY KEY, id_vendasinteticaprevisao integer, data date, valor numeric(13,2), margem numeric(13,2));

-- Payables
CREATE TABLE public.pagarfornecedor (id integer PRIMARY KEY, id_loja integer, id_fornecedor integer, id_tipoentrada integer, id_notaentrada integer, id_notadespesa integer, id_pagaroutrasdespesas integer, numerodocumento integer, dataemissao date);
CREATE TABLE public.pagarfornecedorparcela (id integer PRIMARY KEY, id_pagarfornecedor integer, numeroparcela integer, datavencimento date, datapagamento date, valor numeric(13,2), valoracrescimo numeric(13,2) DEFAULT 0, observacao varchar(500) NOT NULL DEFAULT '', id_situacaopagarfornecedorparcela integer);
CREATE TABLE public.pagarfornecedorparcelaabatimento (id serial PRIMARY KEY, id_pagarfornecedorparcela integer, valor numeric(13,2));
CREATE TABLE public.pagarfornecedorparcelaadiantamento (id serial PRIMARY KEY, id_pagarfornecedorparcela integer, id_pagaradiantamento integer, valor numeric(13,2));
CREATE TABLE public.pagarfornecedorparcelacheque (id serial PRIMARY KEY, id_pagarfornecedorparcela integer, valor numeric(13,2));
CREATE TABLE public.pagarfornecedorparcelacontrato (id serial PRIMARY KEY, id_pagarfornecedorparcela integer, valor numeric(13,2));
CREATE TABLE public.pagarfornecedorparceladevolucao (id serial PRIMARY KEY, id_pagarfornecedorparcela integer, valor numeric(13,2));
CREATE TABLE public.pagarfornecedorparcelaverba (id serial PRIMARY KEY, id_pagarfornecedorparcela integer, valor numeric(13,2));
CREATE TABLE public.pagaradiantamento (id integer PRIMARY KEY, id_loja integer, id_fornecedor integer, numerodocumento integer, datapagamento date, valor numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '', id_situacaopagaradiantamento integer);
CREATE TABLE public.notaentradacentrocusto (id serial PRIMARY KEY, id_notaentrada integer, id_loja integer, percentual numeric(7,4));
CREATE TABLE public.notadespesacentrocusto (id serial PRIMARY KEY, id_notadespesa integer, id_pagarfornecedorparcela integer, id_loja integer, percentual numeric(7,4));
CREATE TABLE public.pagaroutrasdespesascentrocusto (id serial PRIMARY KEY, id_pagaroutrasdespesas integer, id_loja integer, percentual numeric(7,4));

-- Receivables
CREATE TABLE public.tiporecebivel (id integer PRIMARY KEY, descricao varchar(60), id_tipocartaotef integer);
CREATE TABLE public.recebivelconfiguracao (id serial PRIMARY KEY, id_loja integer, id_tiporecebivel integer, taxa numeric(7,4));
CREATE TABLE public.recebercaixa (id integer PRIMARY KEY, id_loja integer, id_tiporecebivel integer, dataemissao date, datavencimento date, valor numeric(13,2), id_situacaorecebercaixa integer);
CREATE TABLE public.recebercaixaitem (id serial PRIMARY KEY, id_recebercaixa integer, id_loja integer, id_tiporecebivel integer, datapagamento date, valor numeric(13,2), valordesconto numeric(13,2) DEFAULT 0, valorjuros numeric(13,2) DEFAULT 0, valormulta numeric(13,2) DEFAULT 0, valortaxa numeric(13,2) DEFAULT 0);
CREATE TABLE public.recebercheque (id integer PRIMARY KEY, id_loja integer, data date, datadeposito date, valor numeric(13,2), id_situacaorecebercheque integer);
CREATE TABLE public.receberchequeitem (id serial PRIMARY KEY, id_recebercheque integer, datapagamento date, valor numeric(13,2), valordesconto numeric(13,2) DEFAULT 0, valorjuros numeric(13,2) DEFAULT 0, valormulta numeric(13,2) DEFAULT 0, valortotal numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '');
CREATE TABLE public.recebercontrato (id integer PRIMARY KEY, id_fornecedor integer, valorabatimento numeric(13,2) DEFAULT 0, dataemissao date, datavencimento date, valor numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '', id_situacaorecebercontrato integer);
CREATE TABLE public.recebercontratoitem (id serial PRIMARY KEY, id_recebercontrato integer, datapagamento date, valor numeric(13,2), valordesconto numeric(13,2) DEFAULT 0, valorjuros numeric(13,2) DEFAULT 0, valormulta numeric(13,2) DEFAULT 0, valortotal numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '');
CREATE TABLE public.receberconveniado (id integer PRIMARY KEY, id_loja integer, id_empresa integer, dataemissao date, datavencimento date, valor numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '', id_situacaoreceberconveniado integer);
CREATE TABLE public.receberconveniadoitem (id serial PRIMARY KEY, id_receberconveniado integer, datapagamento date, valor numeric(13,2), valordesconto numeric(13,2) DEFAULT 0, valorjuros numeric(13,2) DEFAULT 0, valormulta numeric(13,2) DEFAULT 0, valortotal numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '');
CREATE TABLE public.recebercreditorotativo (id integer PRIMARY KEY, id_loja integer, valorjuros numeric(13,2) DEFAULT 0, dataemissao date, datavencimento date, valor numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '', id_situacaorecebercreditorotativo integer);
CREATE TABLE public.recebercreditorotativoitem (id serial PRIMARY KEY, id_recebercreditorotativo integer, datapagamento date, valor numeric(13,2), valordesconto numeric(13,2) DEFAULT 0, valorjuros numeric(13,2) DEFAULT 0, valormulta numeric(13,2) DEFAULT 0, valortotal numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '');
CREATE TABLE public.receberdevolucao (id integer PRIMARY KEY, id_loja integer, id_fornecedor integer, numeronota integer, valorabatimento numeric(13,2) DEFAULT 0, dataemissao date, datavencimento date, valor numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '', id_situacaoreceberdevolucao integer);
CREATE TABLE public.receberdevolucaoitem (id serial PRIMARY KEY, id_receberdevolucao integer, datapagamento date, valor numeric(13,2), valordesconto numeric(13,2) DEFAULT 0, valorjuros numeric(13,2) DEFAULT 0, valormulta numeric(13,2) DEFAULT 0, valortotal numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '');
CREATE TABLE public.receberoutrasreceitas (id integer PRIMARY KEY, id_loja integer, id_clienteeventual integer, id_fornecedor integer, id_tiporeceita integer, dataemissao date, datavencimento date, valor numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '', id_situacaoreceberoutrasreceitas integer);
CREATE TABLE public.receberoutrasreceitasitem (id serial PRIMARY KEY, id_receberoutrasreceitas integer, datapagamento date, valor numeric(13,2), valordesconto numeric(13,2) DEFAULT 0, valorjuros numeric(13,2) DEFAULT 0, valormulta numeric(13,2) DEFAULT 0, valortotal numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '');
CREATE TABLE public.recebervendaprazo (id integer PRIMARY KEY, id_loja integer, id_clienteeventual integer, dataemissao date, datavencimento date, valor numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '', id_situacaorecebervendaprazo integer);
CREATE TABLE public.recebervendaprazoitem (id serial PRIMARY KEY, id_recebervendaprazo integer, datapagamento date, valor numeric(13,2), valordesconto numeric(13,2) DEFAULT 0, valorjuros numeric(13,2) DEFAULT 0, valormulta numeric(13,2) DEFAULT 0, valortotal numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '');
CREATE TABLE public.receberverba (id integer PRIMARY KEY, id_loja integer, id_fornecedor integer, valorabatimento numeric(13,2) DEFAULT 0, dataemissao date, datavencimento date, valor numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '', id_situacaoreceberverba integer);
CREATE TABLE public.receberverbaitem (id serial PRIMARY KEY, id_receberverba integer, datapagamento date, valor numeric(13,2), valordesconto numeric(13,2) DEFAULT 0, valorjuros numeric(13,2) DEFAULT 0, valormulta numeric(13,2) DEFAULT 0, valortotal numeric(13,2), observacao varchar(500) NOT NULL DEFAULT '');

-- Bank accounts and their reconciled balances (ConciliacaoBancariaRepository)
CREATE TABLE public.banco (id integer PRIMARY KEY, descricao varchar(60) NOT NULL);
CREATE TABLE public.contacorrente (id integer PRIMARY KEY, id_loja integer NOT NULL, id_banco integer NOT NULL, agencia varchar(10) NOT NULL, conta varchar(20) NOT NULL, id_situacaocadastro integer NOT NULL DEFAULT 1);
CREATE TABLE public.conciliacaobancaria (id serial PRIMARY KEY, id_contacorrente integer NOT NULL, data date NOT NULL, saldo numeric(13,2) NOT NULL);
